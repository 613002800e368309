namespace BRARIVEL.FaceGuess.Common{
	
	/// <summary>
	/// Define a pair consist of 2 variables. This is typically used like KVP (Key Value Pair) in C++
	/// </summary>
	/// <typeparam name="T0">The 1st type.</typeparam>
	/// <typeparam name="T1">The 2nd type.</typeparam>
	public class Pair<T0, T1> {
		public T0 first;
		public T1 second;
		
		/// <summary>
		/// Leaves first and second at their type defaults, null for reference types.
		/// </summary>
		public Pair(){}

		public Pair(T0 f, T1 s){
			this.first = f;
			this.second = s;
		}
	}	
}
