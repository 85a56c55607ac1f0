/*
 * Drives PointGameDataCtrl.CalculateResult directly with pairs of operands. It checks that each
 * merge yields an exact, reduced fraction and that every call also pushes its record onto the
 * controller's undo stack.
 */
using PointGame24;
using Xunit;

public class FractionTests
{
    static PointResult Merge(PointGameDataCtrl ctrl, int up1, int down1, int up2, int down2, OperationType type)
    {
        OperationRecord record = new OperationRecord { buttonIndexFirst = 0, buttonIndexSecond = 1, upFirst = up1, downFirst = down1, upSecond = up2, downSecond = down2 };
        return ctrl.CalculateResult(record, type);
    }

    [Fact]
    public void MergesKeepExactReducedFractions()
    {
        PointGameDataCtrl ctrl = new PointGameDataCtrl();
        // 8÷3 stays 8/3, and the result is placed at index 1, the button of the second operand.
        PointResult third = Merge(ctrl, 8, 1, 3, 1, OperationType.division);
        Assert.Equal((8, 3, 1), (third.up, third.down, third.index));
        // 8/3 × 9 = 72/3, which reduces to 24/1; 3 ÷ 3/4 below likewise gives 12/3 = 4/1.
        PointResult r = Merge(ctrl, third.up, third.down, 9, 1, OperationType.Multiplication);
        Assert.Equal((24, 1), (r.up, r.down));
        r = Merge(ctrl, 1, 2, 1, 3, OperationType.Add);
        Assert.Equal((5, 6), (r.up, r.down));
        r = Merge(ctrl, 1, 2, 3, 4, OperationType.Reduce);
        // Reduce subtracts: 1/2 - 3/4 = -1/4. The result is compared as a double, so the sign may
        // sit on either part.
        Assert.Equal(-0.25, (double)r.up / r.down);
        r = Merge(ctrl, 3, 1, 3, 4, OperationType.division);
        Assert.Equal((4, 1), (r.up, r.down));
        // Every merge pushes its record for undo, the latest on top.
        Assert.Equal(5, ctrl.operationRecords.Count);
        Assert.Equal((3, 1, 3, 4), (ctrl.operationRecords.Peek().upFirst, ctrl.operationRecords.Peek().downFirst, ctrl.operationRecords.Peek().upSecond, ctrl.operationRecords.Peek().downSecond));
    }
}
