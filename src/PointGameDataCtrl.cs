/*
 * Does one arithmetic step on two fractions given as numerator and denominator pairs and returns
 * the reduced result tagged with the second button's index. CalculateResult pushes each record
 * onto the shared operationRecords stack before computing. It then reduces the result with the
 * recursive Euclid helper and moves any minus sign onto the numerator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PointGameDataCtrl : Singleton<PointGameDataCtrl>
{
    /// <summary>
    /// Gets every record passed to CalculateResult, newest on top.
    /// </summary>
    public Stack<PointGame24.OperationRecord> operationRecords = new Stack<PointGame24.OperationRecord>();

	public PointGame24.PointResult CalculateResult(PointGame24.OperationRecord record,PointGame24.OperationType type)
    {
        PointGame24.PointResult result;
        // Every field starts at 0 so the struct is fully assigned even if type matches no case.
        result.up = 0;
        result.index = 0;
        result.down = 0;
        operationRecords.Push(record);
        switch (type)
        {
            case PointGame24.OperationType.Add:
                result.index = record.buttonIndexSecond;
                // Cross-multiplied sum: 1/2 + 1/3 gives down 6 and up 3+2=5, and a gcd of 1 leaves
                // 5/6.
                result.down = record.downFirst * record.downSecond;
                result.up = record.upFirst * record.downSecond + record.upSecond * record.downFirst;
                int t = GetGreatestFactor(result.up, result.down);
                result.down = result.down / t;
                result.up = result.up / t;
                break;
            case PointGame24.OperationType.Reduce:
                result.index = record.buttonIndexSecond;
                result.down = record.downFirst * record.downSecond;
                result.up = record.upFirst * record.downSecond - record.upSecond * record.downFirst;
                int i = GetGreatestFactor(result.up, result.down);
                result.down = result.down / i;
                result.up = result.up / i;
                break;
            case PointGame24.OperationType.Multiplication:
                result.index = record.buttonIndexSecond;
                result.down = record.downFirst * record.downSecond;
                result.up = record.upFirst * record.upSecond;
                int j = GetGreatestFactor(result.up, result.down);
                result.down = result.down / j;
                result.up = result.up / j;
                break;
            case PointGame24.OperationType.division:
                result.index = record.buttonIndexSecond;
                // Dividing multiplies by the flipped second fraction: (1/2)÷(3/4) gives up 4 and
                // down 6, which reduces to 2/3.
                result.down = record.downFirst * record.upSecond;
                result.up = record.upFirst * record.downSecond;
                int k = GetGreatestFactor(result.up, result.down);
                result.down = result.down / k;
                result.up = result.up / k;
                break;
        }
        // The GCD can carry the numerator's sign, so the sign is moved back to up.
        if (result.down < 0)
        {
            result.up = -result.up;
            result.down = -result.down;
        }
        return result;
    }

    /// <summary>
    /// Recursive Euclid. C# % keeps the sign of the left operand, so gcd(-3, 6) goes through (6,
    /// -3) and (-3, 0) and returns -3, which makes down negative before the sign is fixed.
    /// </summary>
    private int GetGreatestFactor(int a, int b)
    {
        if (b == 0)
        {
            return a;
        }
        else
        {
            return GetGreatestFactor(b, a % b);
        }
    }

}
