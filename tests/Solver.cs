/*
 * Finds the button clicks that turn four numbers into 24 by depth-first search. Each step tries
 * every ordered pair and operator, replaces the second value's slot with the result, and recurses.
 * It returns null when no order of merges works. Values are exact fractions, so division never
 * rounds.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Test helper: the clicks that merge four numbers into 24 (each merge: first number, operator,
/// second number, the result going to the second).
/// </summary>
public static class Solver
{
    static readonly string[] Ops = { "Add", "Red", "Mul", "Div" };

    public static string Clicks(int[] numbers)
    {
        List<(int slot, long up, long down)> values = numbers.Select((n, i) => (i, (long)n, 1L)).ToList();
        return Search(values);
    }

    static string Search(List<(int slot, long up, long down)> values)
    {
        if (values.Count == 1)
        {
            // Comparing up with 24 times down avoids division and still holds when a division has
            // made the denominator negative.
            return values[0].up == 24 * values[0].down ? "" : null;
        }
        foreach (var a in values)
        {
            foreach (var b in values.Where(v => v.slot != a.slot))
            {
                for (int op = 0; op < 4; op++)
                {
                    // Dividing by a zero value is skipped.
                    if (op == 3 && b.up == 0)
                    {
                        continue;
                    }
                    (long up, long down) r = op == 0 ? (a.up * b.down + b.up * a.down, a.down * b.down)
                        : op == 1 ? (a.up * b.down - b.up * a.down, a.down * b.down)
                        : op == 2 ? (a.up * b.up, a.down * b.down) : (a.up * b.down, a.down * b.up);
                    var rest = values.Where(v => v.slot != a.slot && v.slot != b.slot).ToList();
                    rest.Add((b.slot, r.up, r.down));
                    string more = Search(rest);
                    if (more != null)
                    {
                        // Slots stay tied to the original buttons. For example, 1,7,2,10 gives 1
                        // Mul 7 into slot 2, 7 Mul 2 into slot 3, then 14 Add 10 into slot 4.
                        return "click btn_Number" + (a.slot + 1) + "\nclick btn_Symbol" + Ops[op] + "\nclick btn_Number" + (b.slot + 1) + "\n" + more;
                    }
                }
            }
        }
        return null;
    }
}
