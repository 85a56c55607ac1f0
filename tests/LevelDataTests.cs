/*
 * Checks that both level files have the expected line counts. It then checks that every parsed
 * level's tip makes 24 with exactly its four numbers, naming the failing numbers and tip in the
 * message.
 */
using System;
using System.IO;
using PointGame24;
using Xunit;

public class LevelDataTests
{
    [Fact]
    public void EveryLevelMakes24WithItsFourNumbers()
    {
        Assert.Equal(1440, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "GateData.txt")).Length);
        Assert.Equal(1200, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "OnlineData.txt")).Length);
        PointGameDataMgr mgr = UnitySingleton<PointGameDataMgr>.Instance;
        foreach (PointData table in new[] { mgr.gateData, mgr.onlineData })
        {
            foreach (PointDataItem item in table.pointDataitems)
            {
                Assert.True(Formula.Makes24(item.tip, item.numbers), string.Join(",", item.numbers) + " " + item.tip);
            }
        }
        // The click sequence for level 1 in LocalTests relies on these numbers: 1×7=7, 7×2=14,
        // 14+10=24.
        Assert.Equal(new[] { 1, 7, 2, 10 }, mgr.gateData.pointDataitems[0, 0].numbers);
    }
}
