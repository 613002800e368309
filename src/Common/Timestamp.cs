using System;

namespace BRARIVEL.FaceGuess.Common{

	public static class Timestamp {
		/// <summary>
		/// Unix time in seconds (UTC).
		/// </summary>
		public static int Seconds(){
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
