using System.Collections.Generic;
using BRARIVEL.FaceGuess.Presentation;
using BRARIVEL.FaceGuess.Systems;
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    /// <summary>
    /// Class which controls the exp bars in game.
    /// </summary>
    public class ExpBarUpdaterImmediate : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Exp bars in scene which are updated.
        /// </summary>
        [SerializeField]
        private List<ExpBar> _bars = new List<ExpBar>();

        #endregion

        #region Methods

		/// <summary>
		/// Initializes bars
		/// </summary>
		private void Start()
		{
			GameController.Instance.gameData.OnExpValueChanged += UpdateExpBars;
			UpdateExpBars();
		}

		/// <summary>
		/// Method which updates all bars in scene with value from game data.
		/// </summary>
        private void UpdateExpBars()
        {
            foreach (var bar in _bars)
            {
				bar.SetNewValue(GameController.Instance.gameData.Exp, false);
                bar.UpdateFace();
            }
        }

		#endregion
    }
}
