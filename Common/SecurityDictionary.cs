/*
 * Holds the latest price for each ticker, keyed by Security.Ticker, together with the alert
 * threshold that Strategy.UpdatePrices passes to the allocation checks. DeepCopy duplicates every
 * Security and the threshold, so later price changes in either copy do not reach the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Common
{
    /// <summary>
    /// Dictionary mapping security tickers to security objects.
    /// </summary>
    [Serializable]
    public class SecurityDictionary : KeyedCollection<string, Security>
    {
        public int AlertThresholdPercent { get; set; }

        /// <summary>
        /// Adding null throws here, and adding a second security with a ticker already present
        /// throws ArgumentException from the keyed collection.
        /// </summary>
        protected override string GetKeyForItem(Security item)
        {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            return item.Ticker;
        }

        public ICollection<string> Keys
        {
            get 
            {
                // Dictionary is null until the first item is added, so an empty collection has no
                // keys.
                return this.Dictionary == null ? new string[0] : this.Dictionary.Keys;
            }
        }

        public SecurityDictionary DeepCopy()
        {
            SecurityDictionary copyThis = new SecurityDictionary();

            foreach (var security in this)
            {
                copyThis.Add(security.DeepCopy());
            }

            // The threshold is not part of the items, so it must be copied separately or the copy
            // would start at 0.
            copyThis.AlertThresholdPercent = this.AlertThresholdPercent;
            return copyThis;
        }
    }

    [Serializable]
    public class Security
    {
        public Security(string ticker, decimal price, DateTime timestamp)
        {
            Ticker = ticker;
            Price = price;
            Timestamp = timestamp;
        }

        public string Ticker { get; set; }
        public decimal Price { get; set; }
        public DateTime Timestamp { get; set; }

        public Security DeepCopy()
        {
            return new Security(this.Ticker, this.Price, this.Timestamp);
        }
    }
}
