/*
 * Models one holding of a strategy, core or hedge; Exposure and Deviation are derived on every
 * read from the stored price, shares and allocation percentages.
 */
using System;
using System.ComponentModel;

namespace Common
{
    public enum PositionType
    {
        Core,
        Hedge
    }

    [Serializable]
    public class Position
    {
        [DisplayName("Position Type")]
        public PositionType PositionType { get; set; }

        [DisplayName("Ticker")]
        public string Ticker { get; set; }

        [DisplayName("Price")]
        public decimal Price { get; set; }

        [DisplayName("Position")]
        public decimal Shares { get; set; }

        [DisplayName("Target Allocation (%)")]
        public decimal TargetAllocationPercent { get; set; }

        /// <summary>
        /// Written by Strategy.UpdateActualAllocations from this position's share of its type's
        /// total exposure.
        /// </summary>
        [DisplayName("Actual Allocation (%)")]
        public decimal ActualAllocationPercent { get; set; }

        [DisplayName("Exposure")]
        public decimal Exposure
        {
            get
            {
                // Example: a price of 50 and 200 shares give an exposure of 10000.
                return Price * Shares;
            }
        }

        [DisplayName("Deviation (%)")]  
        public decimal Deviation
        {
            get
            {
                // Signed: an actual 27.5 against a target of 25 gives 2.5, and a position below
                // its target gives a negative value.
                return ActualAllocationPercent - TargetAllocationPercent;
            }
        }
        [DisplayName("Alert")]
        public bool Alerted { get; set; }  
    }
}
