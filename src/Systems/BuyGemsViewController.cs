/*
 * Switches to the gem store view and back. OpenBuyGemsView records the view it was opened from in
 * lastView, and Back returns to that view. If the store was never opened through this component,
 * Back returns to "Menu".
 */
using UnityEngine;

namespace BRARIVEL.FaceGuess.Systems
{
    /// <summary>
    /// Gem store view controller.
    /// </summary>
    public class BuyGemsViewController : MonoBehaviour
    {
        /// <summary>
        /// The name of the view to return to.
        /// </summary>
        public string lastView = "Menu";

        #region Methods
        //Go back
        public void Back()
        {
            GameController.Instance.viewSwitcher.ChangeView(lastView);
        }

        //Open buy Gems Store
        public void OpenBuyGemsView()
        {
            // The store opens only from the listed views. From any other view, or while the
            // purchaser is not initialized, nothing happens and lastView keeps its previous value.
            if (GameController.Instance.viewSwitcher.CurrentView == "Menu" || GameController.Instance.viewSwitcher.CurrentView == "GameOver"  || GameController.Instance.viewSwitcher.CurrentView == "Themes"
                || GameController.Instance.viewSwitcher.CurrentView == "Unlocked Faces" || GameController.Instance.viewSwitcher.CurrentView == "Statistics" || GameController.Instance.viewSwitcher.CurrentView == "Ranks" || GameController.Instance.viewSwitcher.CurrentView == "No Ads" || GameController.Instance.viewSwitcher.CurrentView == "Settings")
            {
                if(GameController.Instance.purchaser.Initialized())
                {
                    lastView = GameController.Instance.viewSwitcher.CurrentView;
                    GameController.Instance.viewSwitcher.ChangeView("Buy Gems");
                }
            }
        }
        #endregion
    }
}
