/*
 * Evaluates a tip string exactly by recursive descent. Sum reads + and - between products, Product
 * reads × and ÷ between atoms so that they bind tighter, and Atom reads a number or a bracketed
 * Sum. All three advance one shared read position, keep each value as an unreduced numerator and
 * denominator, and append every number they read to Numbers.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

/// <summary>
/// Test helper: evaluates a tip such as (8-2)×(3+1) exactly, and collects the numbers it uses.
/// </summary>
public class Formula
{
    readonly string text;
    int pos;
    public readonly List<int> Numbers = new List<int>();

    Formula(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// The value as numerator and denominator; the denominator is 0 after a division by zero.
    /// </summary>
    public static (BigInteger up, BigInteger down, List<int> numbers) Evaluate(string tip)
    {
        Formula f = new Formula(tip);
        var value = f.Sum();
        // Text that no rule consumed, such as a second ')' or a letter after the last number, is
        // reported here rather than ignored.
        if (f.pos != tip.Length)
        {
            throw new FormatException("unexpected '" + tip[f.pos] + "' in " + tip);
        }
        return (value.up, value.down, f.Numbers);
    }

    /// <summary>
    /// True when the tip makes 24 with exactly the given four numbers.
    /// </summary>
    public static bool Makes24(string tip, int[] numbers)
    {
        var (up, down, used) = Evaluate(tip);
        List<int> a = new List<int>(numbers);
        a.Sort();
        used.Sort();
        // The cross-multiplied test needs no reduction and still holds for a negative denominator,
        // so 48/2 passes as 48 == 24*2. The number lists are compared as sorted, joined strings,
        // so order does not matter but duplicates must match: "(8-2)×(3+1)" reads 8, 2, 3, 1 and
        // compares as "1,2,3,8".
        return down != 0 && up == 24 * down && string.Join(",", a) == string.Join(",", used);
    }

    (BigInteger up, BigInteger down) Sum()
    {
        var left = Product();
        while (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
        {
            char op = text[pos++];
            var right = Product();
            // Adding a/b and c/d gives (ad+cb)/bd; once a division has made a denominator zero, it
            // stays zero through every later step.
            left = op == '+' ? (left.up * right.down + right.up * left.down, left.down * right.down)
                             : (left.up * right.down - right.up * left.down, left.down * right.down);
        }
        return left;
    }

    (BigInteger up, BigInteger down) Product()
    {
        var left = Atom();
        while (pos < text.Length && (text[pos] == '×' || text[pos] == '÷'))
        {
            char op = text[pos++];
            var right = Atom();
            left = op == '×' ? (left.up * right.up, left.down * right.down) : (left.up * right.down, left.down * right.up);
        }
        return left;
    }

    (BigInteger up, BigInteger down) Atom()
    {
        if (text[pos] == '(')
        {
            pos++;
            var inner = Sum();
            // The character after the inner Sum is taken as the closing bracket and stepped over.
            pos++;
            return inner;
        }
        int start = pos;
        while (pos < text.Length && char.IsDigit(text[pos]))
        {
            pos++;
        }
        int n = int.Parse(text.Substring(start, pos - start));
        Numbers.Add(n);
        return (n, 1);
    }
}
