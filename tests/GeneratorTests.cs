/*
 * Checks both puzzle generators by calling their private search count4 and their formatter GetTip
 * through reflection, then verifying each produced tip with Formula. Faults runs every ordered
 * quadruple of values from 1 to 13. It gathers the sets whose tip is wrong or whose generator
 * throws; a set that gets no tip counts as unsolvable and passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using PointGame24;
using UnityEngine;
using Xunit;

public class GeneratorTests
{
    /// <summary>
    /// Solves numbers with a generator's own search and formula, as Calulate does.
    /// </summary>
    static string Solve(Type type, object target, int[] numbers)
    {
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        List<CalculateRecord> records = new List<CalculateRecord>();
        // Static methods are invoked with a null target; count4 fills records, which GetTip then
        // turns into text.
        if (!(bool)type.GetMethod("count4", flags).Invoke(target, new object[] { numbers, records }))
        {
            return null;
        }
        return (string)type.GetMethod("GetTip", flags).Invoke(target, new object[] { records, numbers });
    }

    static List<string> Faults(Type type, object target, int max)
    {
        List<string> faults = new List<string>();
        for (int n = 0; n < max * max * max * max; n++)
        {
            // n is read as four base-max digits, each plus one: with max 13, n = 14 gives {2, 2,
            // 1, 1}.
            int[] numbers = { n % max + 1, n / max % max + 1, n / max / max % max + 1, n / max / max / max + 1 };
            try
            {
                string tip = Solve(type, target, numbers);
                if (tip != null && !Formula.Makes24(tip, numbers))
                {
                    faults.Add(string.Join(",", numbers) + " " + tip);
                }
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps the generator's own exception, so the inner exception's type is
                // the one recorded.
                faults.Add(string.Join(",", numbers) + " " + e.InnerException.GetType().Name);
            }
        }
        return faults;
    }

    [Fact]
    public void EveryTipOfBothGeneratorsMakes24()
    {
        Assert.Empty(Faults(typeof(Creator24PointTest), null, 13));
        Assert.Empty(Faults(typeof(PointCreator), new GameObject("PointCreator").AddComponent<PointCreator>(), 13));
    }

    [Fact]
    public void ChainedQuotientsAndSwappedOperandsGetTrueTips()
    {
        Assert.Equal("9÷(1×3)×8", Solve(typeof(Creator24PointTest), null, new[] { 1, 3, 8, 9 }));
        Assert.True(Formula.Makes24(Solve(typeof(Creator24PointTest), null, new[] { 1, 1, 3, 10 }), new[] { 1, 1, 3, 10 }));
    }
}
