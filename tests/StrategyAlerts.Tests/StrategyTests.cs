/*
 * Unit tests of the strategy math in Common. They cover how UpdateActualAllocations splits each
 * side of a strategy by that side's own total and when it alerts, how MergeAlerts combines two
 * summaries, and that DeepCopy of a SecurityDictionary shares no Security with the original.
 */
using Common;
using Xunit;

namespace StrategyAlerts.Tests
{
    public class StrategyTests
    {
        private static Position NewPosition(PositionType type, decimal price, decimal shares, decimal target)
        {
            // Price, shares and target are set directly. The numbers below take a position's value
            // as Price × Shares.
            return new Position { PositionType = type, Ticker = "T" + price, Price = price, Shares = shares, TargetAllocationPercent = target };
        }

        [Fact]
        public void AllocationsUseEachSidesOwnTotalAndAlertOnlyAboveTheThreshold()
        {
            Strategy strategy = new Strategy("S");
            // Core: 10 × 30 = 300 and 10 × 70 = 700 out of 1000, so 30% and 70%, each 20 points
            // from its 50% target. Hedge: 5 × 100 = 500 and 50 × 10 = 500, so 50% each, with no
            // deviation.
            strategy.Positions.Add(NewPosition(PositionType.Core, 10, 30, 50));
            strategy.Positions.Add(NewPosition(PositionType.Core, 10, 70, 50));
            strategy.Positions.Add(NewPosition(PositionType.Hedge, 5, 100, 50));
            strategy.Positions.Add(NewPosition(PositionType.Hedge, 50, 10, 50));

            strategy.UpdateActualAllocations(PositionType.Core, 20);
            strategy.UpdateActualAllocations(PositionType.Hedge, 20);

            Assert.Equal(30M, strategy.Positions[0].ActualAllocationPercent);
            Assert.Equal(70M, strategy.Positions[1].ActualAllocationPercent);
            Assert.Equal(50M, strategy.Positions[2].ActualAllocationPercent);
            // A deviation of exactly the threshold does not alert.
            Assert.False(strategy.CoreAlert);
            Assert.False(strategy.Positions[1].Alerted);

            // At 19, both 20-point deviations exceed the threshold, so both core positions and the
            // core flag alert; the hedge side, with no deviation, stays clear.
            strategy.UpdateActualAllocations(PositionType.Core, 19);

            Assert.True(strategy.CoreAlert);
            Assert.True(strategy.Positions[0].Alerted);
            Assert.True(strategy.Positions[1].Alerted);
            Assert.False(strategy.HedgeAlert);
        }

        [Fact]
        public void MergeAlertsAddsTheIdsAndTheEvaluatedPositions()
        {
            AlertSummaryCollection first = new AlertSummaryCollection { "Strategy 001" };
            first.PositionsEvaluated = 4;
            AlertSummaryCollection second = new AlertSummaryCollection { "Strategy 002", "Strategy 003" };
            second.PositionsEvaluated = 6;

            // IDs come out in order, first then second, and PositionsEvaluated adds up: 4 + 6 =
            // 10.
            AlertSummaryCollection merged = Strategy.MergeAlerts(first, second);

            Assert.Equal(new[] { "Strategy 001", "Strategy 002", "Strategy 003" }, merged);
            Assert.Equal(10, merged.PositionsEvaluated);
        }

        [Fact]
        public void DeepCopyOfSecuritiesIsIndependent()
        {
            SecurityDictionary prices = new SecurityDictionary { new Security("ABC", 10, System.DateTime.Now) };
            prices.AlertThresholdPercent = 3;

            // The copy gets its own Security objects and keeps AlertThresholdPercent, so raising
            // its price to 20 leaves the original at 10.
            SecurityDictionary copy = prices.DeepCopy();
            copy["ABC"].Price = 20;

            Assert.Equal(10M, prices["ABC"].Price);
            Assert.Equal(3, copy.AlertThresholdPercent);
            Assert.Empty(new SecurityDictionary().Keys);
        }
    }
}
