/*
 * Turns store products into in-game rewards and shown prices by filling in the hooks of the
 * Purchaser base class. InitializeProductsIds supplies three consumable diamond packs and three
 * non-consumable unlocks. Once initialization succeeds, the price labels are filled and the no-ads
 * button may appear. UI buttons call the Buy methods, and OnSuccessfulPurchase writes each reward
 * into GameController's shared gameData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRARIVEL.FaceGuess.Systems
{
    public class GuessFacePurchaser : Purchaser
    {
        [SerializeField] private Text _diamonds300PriceLabel    = null;
        [SerializeField] private Text _diamonds1000PriceLabel   = null;
        [SerializeField] private Text _diamonds2000PriceLabel   = null;
        [SerializeField] private Text[] _noAdsLabels   = null;
        [SerializeField] private Transform _noAdsButton = null;
        
        /// <summary>
        /// The same id strings are repeated in the price lookups, the Buy methods and the purchase
        /// switch. Renaming one without the others leaves a label empty or makes a purchase match
        /// no case, so it grants nothing.
        /// </summary>
        protected override void InitializeProductsIds(out string[] consumableProducts, out string[] nonConsumableProducts)
        {
            consumableProducts      = new string[] { "guessface_300", "guessface_1000", "guessface_2000" };
            nonConsumableProducts   = new string[] { "guessface_no_ads", "guessface_all_faces", "guessface_all_themes" };
        }

        protected override void OnStart()
        {
            // The button stays hidden until the check in OnSuccessfulyInitialized passes.
            // OnInitializingFail is empty, so a failed initialization leaves it hidden.
            _noAdsButton.gameObject.SetActive(false);
        }

        protected override void OnSuccessfulyInitialized()
        {
            _diamonds300PriceLabel.text     = GetProductPrice("guessface_300");
            _diamonds1000PriceLabel.text    = GetProductPrice("guessface_1000");
            _diamonds2000PriceLabel.text    = GetProductPrice("guessface_2000");
            
            string noAdsprice = GetProductPrice("guessface_no_ads");
            // One price string is copied into every no-ads label.
            foreach (Text label in _noAdsLabels)
            {
                label.text = noAdsprice;
            }

            // The button shows only when both conditions hold. For example, PlayedFirstMatch true
            // and AdsRemoved false shows it, while a player who already removed ads never sees it.
            if (GameController.Instance.gameData.PlayedFirstMatch && !GameController.Instance.gameData.AdsRemoved)
            {
                _noAdsButton.gameObject.SetActive(true);
            }
        }

        protected override void OnInitializingFail()
        {
        }
        
        #region Buy
        public void BuyAllFaces() => BuyProduct("guessface_all_faces");
        public void BuyAllThemes() => BuyProduct("guessface_all_themes");
        
        public void Buy300Diamonds()    => BuyProduct("guessface_300");
        public void Buy1000Diamonds()   => BuyProduct("guessface_1000");
        public void Buy2000Diamonds()   => BuyProduct("guessface_2000");
        public void BuyNoAds()          => BuyProduct("guessface_no_ads");
        #endregion
        
        /// <summary>
        /// An id with no case falls through and grants nothing. Diamond packs add to the balance on
        /// each purchase, so buying the 300 pack twice adds 600.
        /// </summary>
        protected override void OnSuccessfulPurchase(string productId)
        {
            switch (productId)
            {
                case "guessface_300":        GameController.Instance.gameData.Diamonds += 300; break;
                case "guessface_1000":       GameController.Instance.gameData.Diamonds += 1000; break;
                case "guessface_2000":       GameController.Instance.gameData.Diamonds += 2000; break;
                // Only the saved flag is set; this case does not hide the no-ads button.
                case "guessface_no_ads":     Debug.Log("NO ADS"); GameController.Instance.gameData.AdsRemoved = true; break;
                
                case "guessface_all_faces":
                    // Both the saved data and the unlockedFaces object are told about the unlock,
                    // so the two stay in step.
                    GameController.Instance.gameData.UnlockAllFaces();
                    GameController.Instance.unlockedFaces.UnlockedAllFaces();
                    break;
                
                case "guessface_all_themes":
                    GameController.Instance.gameData.UnlockAllThemes();
                    GameController.Instance.themesShop.UnlockedAll();
                    break;
            }
        }
    }
}
