/*
 * Generates random four-number puzzles that can reach 24 and logs each solvable one with a
 * readable expression. Calulate draws four numbers from 1 to 9, fifty times per call, and passes
 * them to count4. count4 tries every pair and operation, then hands the result and the other two
 * numbers to count3, which does the same and hands two values to count2 for the final check. Each
 * level appends a CalculateRecord to one shared list and removes it on failure, so on success the
 * list holds exactly three steps in order. GetTip turns those records back into an infix string
 * with brackets.
 */
using PointGame24;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 24点题目生成器
/// </summary>
public class PointCreator : MonoBehaviour
{
    List<List<int>> test = new List<List<int>>();
    /// <summary>
    /// Indexed by (int)OperationType, so this order has to match that enum's order. GetTip takes
    /// every operator symbol from here.
    /// </summary>
    string[] operations = { "+", "-", "×", "÷" };

    #region 算法处理
    /// <summary>
    /// 解决2数问题
    /// </summary>
    bool count2(int a, int b, List<CalculateRecord> records, int[] numbers)
    {
        // Final step: a is the running result and b is the last value. Records use index -1 for
        // the first step's result and -2 for the second step's result; any other index points into
        // the original four numbers. Zeroing the slots the second step consumed leaves only unused
        // slots nonzero, since the generated numbers are 1 to 9.
        int[] temp2 = CopyArrayInt(numbers);
        //计算2数组
        if (records[1].index1 != -1)
        {
            temp2[records[1].index1] = 0;
        }
        if (records[1].index2 != -1)
        {
            temp2[records[1].index2] = 0;
        }

        // True only when the second step combined two original numbers. In that case b is the
        // first step's result, and the final step joins two intermediate results, recorded as -2
        // and -1.
        bool is2Empty = isEmptyInArray(temp2);

        // The tests run in the order a+b, a×b, a−b, b−a, a÷b, b÷a, and only the first match is
        // recorded. For a=8 and b=3, a+b fails and a×b matches, giving (-2, index of 3,
        // Multiplication).
        if (a + b == 24)
        {
            CalculateRecord record1;
            record1.type = OperationType.Add;

            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -2;
                record1.index2 = -1;
            }
            else
            {
                record1.index1 = -2;
                record1.index2 = FindIndex(temp2, b);
            }
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }
        if (a * b == 24)
        {
            CalculateRecord record1;
            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -2;
                record1.index2 = -1;
            }
            else
            {
                record1.index1 = -2;
                record1.index2 = FindIndex(temp2, b);
            }
            record1.type = OperationType.Multiplication;
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }
        if (a - b == 24)
        {
            CalculateRecord record1;

            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -2;
                record1.index2 = -1;
            }
            else
            {
                record1.index1 = -2;
                record1.index2 = FindIndex(temp2, b);
            }
            record1.type = OperationType.Reduce;
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }

        if (b - a == 24)
        {
            // b is the left operand here, so the -2 marker moves to index2 and b's position or -1
            // takes index1.
            CalculateRecord record1;
            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -1;
                record1.index2 = -2;
            }
            else
            {
                record1.index1 = FindIndex(temp2, b);
                record1.index2 = -2;
            }
            record1.type = OperationType.Reduce;
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }

        //除数不能是0
        if (b != 0 && a == 24 * b)
        {
            // Reached when a÷b is exactly 24. Testing a == 24*b avoids integer division, and b !=
            // 0 stops a zero intermediate from matching 0 == 24*0.
            CalculateRecord record1;
            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -2;
                record1.index2 = -1;
            }
            else
            {
                record1.index1 = -2;
                record1.index2 = FindIndex(temp2, b);
            }
            record1.type = OperationType.division;
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }

        if (a != 0 && b == 24 * a)
        {
            // Mirror of the case above for b÷a = 24, with -2 in index2 as in the b−a case.
            CalculateRecord record1;
            //如果这两个数已经参与过运算
            if (is2Empty)
            {
                record1.index1 = -1;
                record1.index2 = -2;
            }
            else
            {
                record1.index1 = FindIndex(temp2, b);
                record1.index2 = -2;
            }
            record1.type = OperationType.division;
            record1.isUseFirst = false;
            records.Add(record1);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 解决3数问题
    /// </summary>
    bool count3(int a, int b, int c, List<CalculateRecord> records, int[] numbers)
    {
        // Middle step: a is the first step's result, and b and c are the two numbers it did not
        // use. temp3 sets the two slots consumed by records[0] to 0, so FindIndex resolves b and c
        // among the unused slots.
        int[] temp3 = CopyArrayInt(numbers);
        temp3[records[0].index1] = 0;
        temp3[records[0].index2] = 0;

        int[] array3 = new int[3];
        array3[0] = a;
        array3[1] = b;
        array3[2] = c;
        for (int i = 0; i < 3; i++)
        {
            for (int j = i + 1; j < 3; j++)
            {
                // The indices 0, 1 and 2 sum to 3, so k is the value left out of the pair. For i=1
                // and j=2, k is 0, and the first step's result goes on to count2.
                int k = 3 - i - j;

                int result;
                CalculateRecord record2;

                result = array3[i] + array3[j];
                record2.index1 = FindIndex(temp3, array3[i]);
                record2.index2 = FindIndex(temp3, array3[j]);
                record2.type = OperationType.Add;
                //第一层运算如果参与过，类型值为-1，如果第二层运算复用，标志值为-2
                if (i == 0)
                {
                    // Position 0 of array3 is the first step's result. When it is part of the
                    // pair, its slot gets -1 instead of a looked-up index.
                    record2.index1 = -1;
                }
                else if (j == 0)
                {
                    record2.index2 = -1;
                }

                record2.isUseFirst = false;
                // Each attempt pushes its record, recurses, and removes the record if the
                // recursion fails. This way, records only ever holds the steps of the path
                // currently being tried.
                records.Add(record2);
                if (count2(result, array3[k], records, temp3))
                {
                    return true;
                }
                records.Remove(record2);


                result = array3[i] * array3[j];
                record2.index1 = FindIndex(temp3, array3[i]);
                record2.index2 = FindIndex(temp3, array3[j]);
                record2.type = OperationType.Multiplication;
                if (i == 0)
                {
                    record2.index1 = -1;
                }
                else if (j == 0)
                {
                    record2.index2 = -1;
                }
                record2.isUseFirst = false;
                records.Add(record2);
                if (count2(result, array3[k], records, temp3))
                {
                    return true;
                }
                records.Remove(record2);

                // Only the non-negative difference is tried. The larger value goes into index1,
                // and the -1 marker follows the first step's result into whichever field it lands
                // in.
                if (array3[i] > array3[j])
                {
                    result = array3[i] - array3[j];
                    record2.index1 = FindIndex(temp3, array3[i]);
                    record2.index2 = FindIndex(temp3, array3[j]);
                    record2.type = OperationType.Reduce;
                    if (i == 0)
                    {
                        record2.index1 = -1;
                    }
                    else if (j == 0)
                    {
                        record2.index2 = -1;
                    }
                    record2.isUseFirst = false;
                    records.Add(record2);
                }
                else
                {
                    result = array3[j] - array3[i];
                    record2.index1 = FindIndex(temp3, array3[j]);
                    record2.index2 = FindIndex(temp3, array3[i]);
                    record2.type = OperationType.Reduce;
                    if (i == 0)
                    {
                        record2.index2 = -1;
                    }
                    else if (j == 0)
                    {
                        record2.index1 = -1;
                    }
                    record2.isUseFirst = false;
                    records.Add(record2);
                }
                if (count2(result, array3[k], records, temp3))
                {
                    return true;
                }
                records.Remove(record2);

                //只处理能够整除的情况
                if (array3[j] != 0 && array3[i] % array3[j] == 0)
                {
                    // Entered only when array3[j] divides array3[i] exactly, so the quotient is an
                    // exact integer. When this branch runs, the reverse quotient below is not
                    // tried for the same pair.
                    result = array3[i] / array3[j];
                    record2.index1 = FindIndex(temp3, array3[i]);
                    record2.index2 = FindIndex(temp3, array3[j]);
                    record2.type = OperationType.division;
                    if (i == 0)
                    {
                        record2.index1 = -1;
                    }
                    else if (j == 0)
                    {
                        record2.index2 = -1;
                    }
                    record2.isUseFirst = false;
                    records.Add(record2);
                    if (count2(result, array3[k], records, temp3))
                    {
                        return true;
                    }
                    records.Remove(record2);
                }
                else if (array3[i] != 0 && array3[j] % array3[i] == 0)
                {
                    // Reverse quotient: the dividend array3[j] goes into index1, and -1 moves to
                    // index2 when it is the first step's result.
                    result = array3[j] / array3[i];
                    record2.index1 = FindIndex(temp3, array3[j]);
                    record2.index2 = FindIndex(temp3, array3[i]);
                    record2.type = OperationType.division;
                    if (i == 0)
                    {
                        record2.index2 = -1;
                    }
                    else if (j == 0)
                    {
                        record2.index1 = -1;
                    }
                    record2.isUseFirst = false;
                    records.Add(record2);
                    if (count2(result, array3[k], records, temp3))
                    {
                        Debug.Log(array3[i].ToString() + "  " + array3[j].ToString());
                        return true;
                    }
                    records.Remove(record2);
                }

            }
        }
        // Reached after all three pairs and their operations fail, which sends count4 on to its
        // next option.
        return false;
    }

    /// <summary>
    /// 解决4数问题
    /// </summary>
    bool count4(int[] numbers, List<CalculateRecord> records)
    {
        // Outer step: each of the six index pairs i<j is combined with +, ×, the non-negative −,
        // and at most one exact ÷. The result and the two other numbers then go to count3. Records
        // made here hold real indices into numbers, never -1 or -2.
        for (int i = 0; i < 4; i++)
        {
            for (int j = i + 1; j < 4; j++)
            {
                //记录剩下的两个数
                int index1 = 0;
                // The empty loop advances index1 to the lowest index that is not part of the pair.
                for (; index1 == i || index1 == j; index1++)
                {

                }

                // The indices 0 to 3 sum to 6, so subtracting the three known ones leaves the
                // fourth. For i=0 and j=2, index1 is 1 and index2 is 3.
                int index2 = 6 - i - j - index1;


                int result;
                CalculateRecord record3;

                result = numbers[i] + numbers[j];
                record3.index1 = i;
                record3.index2 = j;
                record3.type = OperationType.Add;
                record3.isUseFirst = false;
                records.Add(record3);
                if (count3(result, numbers[index1], numbers[index2], records, numbers))
                {
                    return true;
                }
                records.Remove(record3);

                result = numbers[i] * numbers[j];
                record3.index1 = i;
                record3.index2 = j;
                record3.type = OperationType.Multiplication;
                record3.isUseFirst = false;
                records.Add(record3);
                if (count3(result, numbers[index1], numbers[index2], records, numbers))
                {
                    return true;
                }
                records.Remove(record3);

                // The larger value is stored in index1 so that GetTip prints a non-negative
                // difference. For 7 and 3, the record is (index of 7, index of 3).
                if (numbers[i] > numbers[j])
                {
                    result = numbers[i] - numbers[j];
                    record3.index1 = i;
                    record3.index2 = j;
                    record3.type = OperationType.Reduce;
                    record3.isUseFirst = false;
                    records.Add(record3);
                }
                else
                {
                    result = numbers[j] - numbers[i];
                    record3.index1 = j;
                    record3.index2 = i;
                    record3.type = OperationType.Reduce;
                    record3.isUseFirst = false;
                    records.Add(record3);
                }
                if (count3(result, numbers[index1], numbers[index2], records, numbers))
                {
                    return true;
                }
                records.Remove(record3);

                // Only exact quotients are tried. For numbers 8 and 2 at i=0 and j=1, this records
                // 8÷2 and passes 4 on.
                if (numbers[j] != 0 && numbers[i] % numbers[j] == 0)
                {
                    result = numbers[i] / numbers[j];
                    record3.index1 = i;
                    record3.index2 = j;
                    record3.type = OperationType.division;
                    record3.isUseFirst = false;
                    records.Add(record3);
                    if (count3(result, numbers[index1], numbers[index2], records, numbers))
                    {
                        return true;
                    }
                    records.Remove(record3);
                }
                else if (numbers[i] != 0 && numbers[j] % numbers[i] == 0)
                {
                    // Reverse quotient, with the dividend numbers[j] stored in index1.
                    result = numbers[j] / numbers[i];
                    record3.index1 = j;
                    record3.index2 = i;
                    record3.type = OperationType.division;
                    record3.isUseFirst = false;
                    records.Add(record3);
                    if (count3(result, numbers[index1], numbers[index2], records, numbers))
                    {
                        return true;
                    }
                    records.Remove(record3);
                }
            }
        }
        return false;
    }
    #endregion
    private void Start()
    {
        Calulate();
    }
    public void Calulate()
    {
        // Each of the 50 rounds builds a fresh record list and number list, so a failed round
        // leaves nothing behind. Unsolvable draws are skipped without output.
        for (int i = 0; i < 50; i++)
        {
            List<CalculateRecord> reslist = new List<CalculateRecord>();
            List<int> list = new List<int>();

            //生成四个随机数
            for (int j = 0; j < 4; j++)
            {
                // The int overload of Random.Range excludes its upper bound, so values run from 1
                // to 9. The solvers' use of 0 as a "consumed" marker depends on no drawn number
                // being 0.
                list.Add(UnityEngine.Random.Range(1, 10));
            }
            //判断随机数能否计算等于24
            if (count4(list.ToArray(), reslist))
            {
                // The log line starts with the four digits run together, so a draw of 1, 3, 4, 8
                // is keyed as 1348.
                string shuzu = "";
                foreach (var item in list)
                {
                    shuzu += item.ToString();
                }
                Debug.Log(shuzu + ":" + GetTip(reslist, list.ToArray()));
            }

        }
    }

    #region 显示处理
    /// <summary>
    /// 判断所有数都已经参与计算
    /// </summary>
    bool isEmptyInArray(int[] a)
    {
        // Checks the first four elements only; a zero means the slot was consumed by an earlier
        // step.
        for (int i = 0; i < 4; i++)
        {
            if (a[i] != 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 找到数组中对应数字所在位置索引
    /// </summary>
    int FindIndex(int[] a, int number)
    {
        // Returns the lowest matching index, or -1 when no element matches.
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] == number)
            {
                return i;
            }
        }
        return -1;
    }

    int[] CopyArrayInt(int[] number)
    {
        // Builds a new four-element array, so callers can zero slots without changing the array
        // they were given.
        int[] newNumber = new int[4];

        for (int i = 0; i < 4; i++)
        {
            newNumber[i] = number[i];
        }
        return newNumber;
    }

    /// <summary>
    /// 解决的是 4X4-1+2=24
    /// </summary>
    /// <param name="records"></param>
    void SwapList(List<CalculateRecord> records)
    {
        // Swaps the first two records so that the record supplying the final step's left operand
        // comes first.
        CalculateRecord temp = records[0];
        records[0] = records[1];
        records[1] = temp;
    }

    /// <summary>
    /// 获取算式字符串
    /// (1) 当是3项相乘或者相除时，需要判断前两项相乘相除与+-,需要额外增加括号
    /// (2) 当是1数+（2，3）数运算时，同理需要在前括号前增加数字（乘除）1
    /// 
    /// ============================升级版处理================================
    /// 倒数第三项可能情况较多，需要单独列出，4个数字可运算为24的情况如下：
    /// case1:最后操作倒数第一项与倒数第二项为-1，倒数第三项开始操作为加减
    /// case2:同case1，但倒数第一项和倒数第二项为开始操作
    /// case3:倒数第三项开始操作为乘除，倒数第一次和倒数第二项开始操作为加减
    /// case4:倒数第三项开始操作为加减，且倒数第一次和倒数第二项开始操作为加减
    /// case5:倒数第三项开始操作为加减，且倒数第一次和倒数第二项开始操作为乘除
    /// case6:倒数第三项开始操作为加减，且倒数第一次和倒数第二项开始操作为乘除，且倒数第一项和倒数第二项为开始操作  
    /// case7:倒数第三项开始操作为乘除，倒数第一次和倒数第二项开始操作为加减，且倒数第一项和倒数第二项为开始操作 
    /// case8:倒数第三项开始操作为加减，且倒数第一次和倒数第二项开始操作为加减，且倒数第一项和倒数第二项为开始操作  
    /// 且case5和case7两类不能交换顺序，否则会遗漏可能性
    /// </summary>
    string GetTip(List<CalculateRecord> records, int[] numbers)
    {
        // records must hold the three steps from count4, count3 and count2, in that order, and
        // numbers is the original draw the indices point into.
        string tip = "";
        //case1和case2情况，需要对列表进行置换
        if (records[1].index1 != -1 && records[1].index2 != -1)
        {
            // Reached when the second step used two original numbers, giving two independent
            // pairs. A final record of (-2, -1) means the second pair is the left operand, so the
            // swap puts it into records[0]. After this, records[0] is printed on the left and
            // records[1] on the right.
            if (records[2].index1 == -2 && records[2].index2 == -1)
            {
                SwapList(records);
            }
            string after = numbers[records[0].index1].ToString() + operations[(int)records[0].type] + numbers[records[0].index2].ToString();
            string before = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + numbers[records[1].index2].ToString();

            // A + or − pair is wrapped when it sits right of −, on either side of ×, or left of ÷;
            // the right side of ÷ is always wrapped. For numbers 1, 3, 2, 4 with records (0,1,+),
            // (2,3,+), (-2,-1,×), the swap and both × rules give (2+4)×(1+3).
            if (records[2].type == OperationType.Reduce)
            {
                if (records[1].type == OperationType.Reduce || records[1].type == OperationType.Add)
                {
                    before = "(" + before + ")";
                }
            }

            if (records[2].type == OperationType.Multiplication)
            {
                if (records[0].type == OperationType.Reduce || records[0].type == OperationType.Add)
                {
                    after = "(" + after + ")";
                }
            }

            if (records[2].type == OperationType.Multiplication)
            {
                if (records[1].type == OperationType.Reduce || records[1].type == OperationType.Add)
                {
                    before = "(" + before + ")";
                }
            }

            if (records[2].type == OperationType.division)
            {
                if (records[0].type == OperationType.Reduce || records[0].type == OperationType.Add)
                {
                    after = "(" + after + ")";
                }
            }

            if (records[2].type == OperationType.division)
            {
                before = "(" + before + ")";
            }

            tip = after + operations[(int)records[2].type] + before;
        }
        else
        {
            //处理后两项
            string first = numbers[records[0].index1].ToString() + operations[(int)records[0].type] + numbers[records[0].index2].ToString();

            // Chain case: the second step consumed the first step's result, so the expression
            // grows outward from first. after puts first on the side marked -1 in records[1] and
            // wraps it in brackets where precedence needs it.
            string after = "";

            //首先是乘除必须添加()
            if (records[1].type == OperationType.Multiplication || records[1].type == OperationType.division)
            {
                if (records[0].type == OperationType.Add || records[0].type == OperationType.Reduce)
                {

                    if (records[1].index1 == -1)
                    {
                        after = "(" + first + ")" + operations[(int)records[1].type] + numbers[records[1].index2].ToString();
                    }
                    else
                    {
                        after = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + "(" + first + ")";
                    }

                }
                else if ((records[0].type == OperationType.division || records[0].type == OperationType.Multiplication) && records[1].index2 == -1 && records[1].type == OperationType.division)
                {
                    // A product or quotient used as a divisor still needs brackets, giving the
                    // form n÷(first).
                    after = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + "(" + first + ")";
                }
                else
                {
                    if (records[1].index1 == -1)
                    {
                        after = first + operations[(int)records[1].type] + numbers[records[1].index2].ToString();
                    }
                    else
                    {
                        after = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + first;
                    }
                }
            }
            else
            {
                //处理这两个数和前面之间的连接
                if (records[1].type == OperationType.Reduce && records[1].index2 == -1
                    && (records[0].type == OperationType.Reduce || records[0].type == OperationType.Add))
                {
                    // first is the subtracted part here, so a + or − result is wrapped, as in
                    // 9−(2+1).
                    after = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + "(" + first + ")";
                }
                //加法不需要任何处理
                else if (records[1].index1 == -1)
                {
                    after = first + operations[(int)records[1].type] + numbers[records[1].index2].ToString();
                }
                else
                {
                    after = numbers[records[1].index1].ToString() + operations[(int)records[1].type] + first;
                }
            }


            // last repeats the same bracketing rules one level up, with -2 in records[2] marking
            // after.
            string last = "";

            //首先是乘除必须添加()
            if (records[2].type == OperationType.Multiplication || records[2].type == OperationType.division)
            {
                if (records[1].type == OperationType.Add || records[1].type == OperationType.Reduce)
                {
                    if (records[2].index1 == -2)//相当于倒数第一项作为被除数或者减数
                    {
                        last = "(" + after + ")" + operations[(int)records[2].type] + numbers[records[2].index2].ToString();
                    }
                    else//相当于倒数第二项作为除数或者减数
                    {
                        last = numbers[records[2].index1].ToString() + operations[(int)records[2].type] + "(" + after + ")";
                    }
                }
                else if (records[1].type == OperationType.division && records[2].index2 == -2 && records[2].type == OperationType.division)
                {
                    // Uses records[1]'s symbol, which is ÷ like records[2]'s in this branch, and
                    // wraps the divisor.
                    last = numbers[records[2].index1].ToString() + operations[(int)records[1].type] + "(" + after + ")";
                }
                else
                {
                    if (records[2].index1 == -2)
                    {
                        last = after + operations[(int)records[2].type] + numbers[records[2].index2].ToString();
                    }
                    else
                    {
                        last = numbers[records[2].index1].ToString() + operations[(int)records[2].type] + after;
                    }
                }
            }
            else
            {
                //处理这两个数和前面之间的连接
                if (records[2].type == OperationType.Reduce && records[2].index2 == -2
                    && (records[1].type == OperationType.Reduce || records[1].type == OperationType.Add))
                {
                    last = numbers[records[2].index1].ToString() + operations[(int)records[2].type] + "(" + after + ")";
                }
                else if (records[2].index1 == -2)
                {
                    // For numbers 1, 3, 4, 8 with records (0,1,+), (-1,2,×), (-2,3,+), first is
                    // 1+3 and after is (1+3)×4, so this line gives (1+3)×4+8.
                    last = after + operations[(int)records[2].type] + numbers[records[2].index2].ToString();
                }
                else
                {
                    last = numbers[records[2].index1].ToString() + operations[(int)records[2].type] + after;
                }
            }


            tip = last;
        }

        return tip;
    }
    #endregion
}
