/*
 * Reports in-app purchases to AppLovin as an "iap" event. Awake stores the most recently awoken
 * component in the static instance so that other code can call reportProduct through it.
 */
using System.Collections.Generic;
using UnityEngine;


    public class ApplovinAnals : MonoBehaviour
    {
        public static ApplovinAnals instance;
        
        void Awake()
        {
            instance = this;
        }

        public void reportProduct(string iapId, float price, string currency,  string signature = " ")
        {
            Dictionary<string, string> event_values = new Dictionary<string, string>();
            Debug.Log("Reporting " + price + " " + currency + " " + iapId);
            event_values.Add("amount", price.ToString());
            event_values.Add("currency", currency);
            // The product id, not a receipt, goes into receipt_data, and the signature defaults to
            // a single space.
            event_values.Add("receipt_data", iapId);
            event_values.Add("receipt_data_signature", signature);
            AppLovin.TrackEvent("iap", event_values);
        }

    }
