/*
 * Draws four random whole numbers and searches by brute force for a way to combine them into 24,
 * then writes the steps as an infix hint. Calulate draws the numbers and calls count4, which joins
 * two of them and passes the result with the other two to count3. count3 joins two of those three
 * values and passes the last two to count2 for the final check. All three levels share one list of
 * CalculateRecord steps: a step is added before each deeper try and removed when that try fails,
 * so a success leaves exactly three steps in order for GetTip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Creator24PointTest
{
    /// <summary>
    /// GetTip indexes these symbols by the integer value of PointGame24.OperationType, so their
    /// order must follow that enum's value order.
    /// </summary>
    static string[] operations = new string[] { "+", "-", "×", "÷" };
    List<List<int>> test = new List<List<int>>();



    /// <summary>
    /// Last step: checks whether a and b give 24 under any operator and adds a third record on
    /// success. In that record -2 stands for a, the second step's result. The other operand is b,
    /// written as -1 when b is the first step's result, or else as b's position in numbers. Only
    /// exact whole-number cases pass.
    /// </summary>
    private static bool count2(int a, int b, List<PointGame24.CalculateRecord> records,int[]numbers)
    {
        // numbers comes from count3 with the first step's positions already zeroed. Zeroing the
        // second step's real positions leaves only the unused original number nonzero, which works
        // because every drawn number is at least 1.
        int[] copyNumbers = CopyArrayInt(numbers);
        if(records[1].index1!=-1)
        {
            copyNumbers[records[1].index1]=0;
        }
        if (records[1].index2 != -1)
        {
            copyNumbers[records[1].index2] = 0;
        }
        // All four zero means each of the two steps used two original numbers, so b is the first
        // step's result and is written as -1. Example: a first step of 8-2 and a second step of
        // 1+3 give a=4, b=6 and an empty array.
        bool isEmpty = isEmptyInArray(copyNumbers);

        if (a+b==24)
        {
            PointGame24.CalculateRecord re1;
            re1.type = PointGame24.OperationType.Add;
            if(isEmpty)
            {
                re1.index1 = -2;
                re1.index2 = -1;
            }
            else
            {
                re1.index1 = -2;
                // FindIndex returns the first nonzero position holding b's value, which is the one
                // original number still unused.
                re1.index2 = FindIndex(copyNumbers, b);
            }
            re1.isUseFirst = false;
          
            records.Add(re1);

            return true;
        }
        if (a*b == 24)
        {
            PointGame24.CalculateRecord re1;
            if (isEmpty)
            {
                re1.index1 = -2;
                re1.index2 = -1;
            }
            else
            {
                re1.index1 = -2;
                re1.index2 = FindIndex(copyNumbers, b);
            }
            re1.type = PointGame24.OperationType.Multiplication;
            re1.isUseFirst = false;
            records.Add(re1);
            return true;
        }
           
        if (a - b == 24)
        {
            PointGame24.CalculateRecord re1;
            if (isEmpty)
            {
                re1.index1 = -2;
                re1.index2 = -1;
            }
            else
            {
                re1.index1 = -2;
                re1.index2 = FindIndex(copyNumbers, b);
            }
            re1.type = PointGame24.OperationType.Reduce;
            re1.isUseFirst = false;
            records.Add(re1);
            return true;
        }
            
        // count4 and count3 only subtract the smaller value from the larger, but here both orders
        // are checked and the record lists b first.
        if (b - a == 24)
        {
            PointGame24.CalculateRecord re1;
            if (isEmpty)
            {
                re1.index1 = -1;
                re1.index2 = -2;
            }
            else
            {
                re1.index1 = FindIndex(copyNumbers, b);
                re1.index2 = -2;
            }
            re1.type = PointGame24.OperationType.Reduce;
            re1.isUseFirst = false;
            records.Add(re1);
            return true;
        }
           
        // Tests a÷b == 24 by multiplying, so everything stays in integers. b != 0 keeps 0 and 0
        // from passing as 0 == 24*0. Example: a=48, b=2 passes as 48 == 24*2.
        if (b != 0 && a == 24 * b)
        {
            PointGame24.CalculateRecord re1;
            if (isEmpty)
            {
                re1.index1 = -2;
                re1.index2 = -1;
            }
            else
            {
                re1.index1 = -2;
                re1.index2 = FindIndex(copyNumbers, b);
            }
            re1.type = PointGame24.OperationType.division;
            re1.isUseFirst = false;
            records.Add(re1);
            return true;
        }
            
        if (a != 0 && b == 24 * a)
        {
            PointGame24.CalculateRecord re1;
            if (isEmpty)
            {
                re1.index1 = -1;
                re1.index2 = -2;
            }
            else
            {
                re1.index1 = FindIndex(copyNumbers, b);
                re1.index2 = -2;
            }
            re1.type = PointGame24.OperationType.division;
            re1.isUseFirst = false;
            records.Add(re1);
            return true;
        }
           
        
        
        return false;
    }
    /// <summary>
    /// Middle step: a is the first step's result, and b and c are the two numbers not yet used.
    /// Each pair of the three values is tried with +, ×, larger minus smaller and an exact
    /// quotient. For each try a second record is added and count2 gets the result with the third
    /// value; the record is removed if count2 fails. In these records -1 marks the first step's
    /// result.
    /// </summary>
    private static bool count3(int a, int b,int c,List<PointGame24.CalculateRecord> records,int[] numbers)
    {
        // Zeroing the first step's two positions stops FindIndex from matching numbers already
        // used.
        int[] copyNumbers = CopyArrayInt(numbers);
        copyNumbers[records[0].index1] = 0;
        copyNumbers[records[0].index2] = 0;
        int[] arrayNumber = new int[3] { a,b,c};
        for(int i=0;i<3;i++)
        {
            for(int j = i+1; j < 3; j++)
            {
                // Indices 0, 1 and 2 add up to 3, so 3-i-j is the one value outside the pair; for
                // i=0, j=2 it gives k=1.
                int k= 3-i-j;

                int tempResult = arrayNumber[i] + arrayNumber[j];
                PointGame24.CalculateRecord re1;
                re1.index1 = FindIndex(copyNumbers, arrayNumber[i]);
                re1.index2 = FindIndex(copyNumbers, arrayNumber[j]);
                re1.type = PointGame24.OperationType.Add; 
                // Because j is always greater than i, a pair that contains a always has i=0. a has
                // no position in numbers, so it is written as -1 in place of what FindIndex
                // returned.
                if(i == 0)
                {
                    re1.index1 = -1;
                }
                else if(j==0)
                {
                    re1.index2 = -1;
                }
                re1.isUseFirst = false;
                records.Add(re1);
                // When i=1 and j=2, arrayNumber[k] is a, so count2 gets two step results and no
                // original number is left.
                if (count2(tempResult, arrayNumber[k], records, copyNumbers))
                {
                    return true;
                }
                // List.Remove deletes the first record equal in every field, undoing the Add above
                // so the next operator starts from the same list.
                records.Remove(re1);

                tempResult = arrayNumber[i] * arrayNumber[j];
                re1.index1 = FindIndex(copyNumbers, arrayNumber[i]);
                re1.index2 = FindIndex(copyNumbers, arrayNumber[j]);
                re1.type = PointGame24.OperationType.Multiplication;
                if (i == 0)
                {
                    re1.index1 = -1;
                }
                else if (j == 0)
                {
                    re1.index2 = -1;
                }
                re1.isUseFirst = false;
                records.Add(re1);
                if (count2(tempResult, arrayNumber[k], records, copyNumbers))
                {
                    return true;
                }
                records.Remove(re1);

                // Only differences of zero or more are tried. The larger operand goes into index1,
                // so in the else branch the -1 for a ends up in index2.
                if (arrayNumber[i] > arrayNumber[j])
                {
                    tempResult = arrayNumber[i] - arrayNumber[j];
                    re1.index1 = FindIndex(copyNumbers, arrayNumber[i]);
                    re1.index2 = FindIndex(copyNumbers, arrayNumber[j]);
                    re1.type = PointGame24.OperationType.Reduce;
                    if (i == 0)
                    {
                        re1.index1 = -1;
                    }
                    else if (j == 0)
                    {
                        re1.index2 = -1;
                    }
                    re1.isUseFirst = false;
                    records.Add(re1);
                }
                else
                {
                    tempResult = arrayNumber[j] - arrayNumber[i];
                    re1.index1 = FindIndex(copyNumbers, arrayNumber[j]);
                    re1.index2 = FindIndex(copyNumbers, arrayNumber[i]);
                    re1.type = PointGame24.OperationType.Reduce;
                    if (i == 0)
                    {
                        re1.index2 = -1;
                    }
                    else if (j == 0)
                    {
                        re1.index1 = -1;
                    }
                    re1.isUseFirst = false;
                    records.Add(re1);
                }
                
                if (count2(tempResult, arrayNumber[k], records, copyNumbers))
                {
                    return true;
                }
                records.Remove(re1);

                // A quotient is tried in one direction only, the first that divides exactly. Equal
                // values are therefore tried only as i÷j, giving 1.
                if (arrayNumber[j] != 0 && arrayNumber[i] % arrayNumber[j] == 0)
                {
                    tempResult = arrayNumber[i] / arrayNumber[j];
                    re1.index1 = FindIndex(copyNumbers, arrayNumber[i]);
                    re1.index2 = FindIndex(copyNumbers, arrayNumber[j]);
                    re1.type = PointGame24.OperationType.division;
                    if (i == 0)
                    {
                        re1.index1 = -1;
                    }
                    else if (j == 0)
                    {
                        re1.index2 = -1;
                    }
                    re1.isUseFirst = false;
                    records.Add(re1);
                    if (count2(tempResult, arrayNumber[k], records, copyNumbers))
                    {
                        return true;
                    }
                    records.Remove(re1);
                }
                else if (arrayNumber[i] != 0 && arrayNumber[j] % arrayNumber[i] == 0)
                {
                    tempResult = arrayNumber[j] / arrayNumber[i];
                    re1.index1 = FindIndex(copyNumbers, arrayNumber[j]);
                    re1.index2 = FindIndex(copyNumbers, arrayNumber[i]);
                    re1.type = PointGame24.OperationType.division;
                    if (i == 0)
                    {
                        re1.index2 = -1;
                    }
                    else if (j == 0)
                    {
                        re1.index1 = -1;
                    }
                    re1.isUseFirst = false;
                    records.Add(re1);
                    if (count2(tempResult, arrayNumber[k], records, copyNumbers))
                    {
                        return true;
                    }                    
                    records.Remove(re1);
                }
            }
        }
        return false;
    }
    /// <summary>
    /// First step: takes each of the six pairs of the four numbers, joins them with each operator
    /// and passes the result with the other two numbers to count3. Records made here always hold
    /// real indices into numbers, which count3 needs when it zeroes used positions.
    /// </summary>
    private static bool count4(int[]numbers, List<PointGame24.CalculateRecord> records)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = i + 1; j < 4; j++)
            {
                int k = 0;
                // Moves k to the lowest index not in the pair; for i=0, j=1 it stops at 2.
                for (; k == i || k == j; k++) ;

                // Indices 0 to 3 add up to 6, so l is the remaining index; for i=0, j=1, k=2 it is
                // 3.
                int l = 6 - i - j - k;

                
                    int tempResult = numbers[i] + numbers[j];
                    PointGame24.CalculateRecord re1;
                    re1.index1 = i;
                    re1.index2 = j;
                    re1.type = PointGame24.OperationType.Add;
                    re1.isUseFirst = false;
                    records.Add(re1);
                    if (count3(tempResult, numbers[k], numbers[l], records, numbers))
                    {
                        return true;
                    }
                    records.Remove(re1);

                    tempResult = numbers[i] * numbers[j];
                    re1.index1 = i;
                    re1.index2 = j;
                    re1.type = PointGame24.OperationType.Multiplication;
                    re1.isUseFirst = false;
                    records.Add(re1);
                    if (count3(tempResult, numbers[k], numbers[l], records, numbers))
                    {
                        return true;
                    }
                    records.Remove(re1);

                    // The larger number's index is stored first so GetTip prints it on the left,
                    // and the difference is never negative.
                    if (numbers[i] > numbers[j])
                    {
                        tempResult = numbers[i] - numbers[j];
                        re1.index1 = i;
                        re1.index2 = j;
                        re1.type = PointGame24.OperationType.Reduce;
                        re1.isUseFirst = false;
                        records.Add(re1);
                    }
                    else
                    {
                        tempResult = numbers[j] - numbers[i];
                        re1.index1 = j;
                        re1.index2 = i;
                        re1.type = PointGame24.OperationType.Reduce;
                        re1.isUseFirst = false;
                        records.Add(re1);
                    }

                    if (count3(tempResult, numbers[k], numbers[l], records, numbers))
                    {
                        return true;
                    }
                    records.Remove(re1);

                    // Division is tried only when it is exact. For example, 6 and 3 give 6÷3=2,
                    // while 6 and 4 give no division step.
                    if (numbers[j] != 0 && numbers[i] % numbers[j] == 0)
                    {
                        tempResult = numbers[i] / numbers[j];
                        re1.index1 = i;
                        re1.index2 = j;
                        re1.type = PointGame24.OperationType.division;
                        re1.isUseFirst = false;
                        records.Add(re1);
                        if (count3(tempResult, numbers[k], numbers[l], records, numbers))
                        {
                            return true;
                        }
                        records.Remove(re1);
                    }
                    else if (numbers[i] != 0 && numbers[j] % numbers[i] == 0)
                    {
                        tempResult = numbers[j] / numbers[i];
                        re1.index1 = j;
                        re1.index2 = i;
                        re1.type = PointGame24.OperationType.division;
                        re1.isUseFirst = false;
                        records.Add(re1);
                        if (count3(tempResult, numbers[k], numbers[l], records, numbers))
                        {
                            return true;
                        }
                        records.Remove(re1);
                    }
            }
        }
        return false;
    }
    /// <summary>
    /// 计算结果
    /// </summary>
    public static bool Calulate(int max,out string tip,out int[] result)
    {
        // count4's search fills this list, and it is read only when the search succeeds.
        List<PointGame24.CalculateRecord> records = new List<PointGame24.CalculateRecord>();
        List<int> createNumbers = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so max+1 puts each number
            // in 1..max. The lower bound of 1 keeps zero out, which the zeroing in count3 and
            // count2 depends on.
            createNumbers.Add(UnityEngine.Random.Range(1, max+1));
        }
        // When no way to reach 24 is found, the method returns false with both outputs set to
        // null.
        if(count4(createNumbers.ToArray(),records))
        {
            tip = GetTip(records, createNumbers.ToArray());
            result = createNumbers.ToArray();
            return true;
        }
        tip = null;
        result = null;
        return false;
    }

    /// <summary>
    /// Checks only the first four entries, matching the four-number arrays used here.
    /// </summary>
    private static bool isEmptyInArray(int[] a)
    {
        for(int i=0;i<4;i++)
        {
            if(a[i]!=0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the first position holding number, or -1 if there is none; with repeated values the
    /// earliest position wins.
    /// </summary>
    private static int FindIndex(int[] a,int number)
    {
        for(int i=0;i<a.Length;i++)
        {
            if(a[i]==number)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies exactly four entries into a new array so callers can zero positions without changing
    /// the array passed in. number needs at least four entries.
    /// </summary>
    private static int[] CopyArrayInt(int[] number)
    {
        int[]value = new int[4];
        for(int i=0;i<4;i++)
        {
            value[i] = number[i];
        }
        return value;
    }
    /// <summary>
    /// Swaps the first two records in place, so the caller's list changes too.
    /// </summary>
    private static void SwapList(List<PointGame24.CalculateRecord> records)
    {
        PointGame24.CalculateRecord temp = records[0];
        records[0] = records[1];
        records[1] = temp;
    }
    /// <summary>
    /// Turns the three records into one infix expression without "=24". The first branch handles
    /// two separate pairs joined at the end. The else branch handles a chain where each step builds
    /// on the previous expression. Parentheses depend on the operator types of neighbouring
    /// records.
    /// </summary>
    private static string GetTip(List<PointGame24.CalculateRecord> records,int[] numbers)
    {
        string result = "";
        string firstStr="";
        string secondStr = "";
        // Both indices being real means the second step used two original numbers, so the last
        // step joins two separate pairs.
        if(records[1].index1 != -1 && records[1].index2 != -1)
        {
            // A last record with -2 first puts the second pair on the left, so swapping makes
            // records[0] the left operand. Example: records 8-2, 1+3 and a last × marked (-2,-1)
            // print as (1+3)×(8-2).
            if(records[2].index1 == -2&& records[2].index2==-1)
            {
                SwapList(records);
            }
            firstStr = numbers[records[0].index1] + operations[(int)(records[0].type)] + numbers[records[0].index2];
           
            secondStr= numbers[records[1].index1] + operations[(int)(records[1].type)] + numbers[records[1].index2];

            // For subtraction only the right side needs brackets when it is a sum or difference,
            // as in 9-(2+3).
            if (records[2].type == PointGame24.OperationType.Reduce)
            {
                if (records[1].type == PointGame24.OperationType.Reduce || records[1].type == PointGame24.OperationType.Add)
                {
                    secondStr = "(" + secondStr + ")";
                }
            }
            else if (records[2].type == PointGame24.OperationType.Multiplication)
            {
                if (records[0].type == PointGame24.OperationType.Reduce|| records[0].type == PointGame24.OperationType.Add)
                {
                    firstStr = "(" + firstStr + ")";
                }
                if (records[1].type == PointGame24.OperationType.Reduce|| records[1].type == PointGame24.OperationType.Add)
                {
                    secondStr = "(" + secondStr + ")";
                }
            }
            else if (records[2].type == PointGame24.OperationType.division)
            {
                if (records[0].type == PointGame24.OperationType.Reduce|| records[0].type == PointGame24.OperationType.Add)
                {
                    firstStr = "(" + firstStr + ")";
                }
                // The divisor is always wrapped, since a÷b×c would otherwise divide by b alone.
                secondStr = "(" + secondStr + ")";
            }
            result = firstStr + operations[(int)records[2].type] + secondStr;
        }
        
        else
        {
            // Chain case: temp is the first step, and the second record joins it with one original
            // number. A -1 in records[1] shows which side temp goes on.
            string temp = numbers[records[0].index1] + operations[(int)(records[0].type)] + numbers[records[0].index2];
            if (records[1].type == PointGame24.OperationType.Multiplication || records[1].type == PointGame24.OperationType.division)
            {
                // A sum or difference inside × or ÷ needs brackets, as in (2+6)×3 instead of
                // 2+6×3.
                if (records[0].type ==PointGame24.OperationType.Add || records[0].type == PointGame24.OperationType.Reduce)
                {
                    if(records[1].index1==-1)
                    {
                        firstStr = "(" + temp + ")" + operations[(int)(records[1].type)] + numbers[records[1].index2];
                    }
                    else
                    {
                        firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + "(" + temp +")";
                    }
                }
                else if ((records[0].type == PointGame24.OperationType.division || records[0].type == PointGame24.OperationType.Multiplication) && records[1].index2 == -1 && records[1].type == PointGame24.OperationType.division)
                {
                    // A number divided by a product or quotient is wrapped, as in 12÷(2×3), since
                    // 12÷2×3 means something else.
                    firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + "(" + temp + ")";
                }
                else
                {
                    if (records[1].index1 == -1)
                    {
                        firstStr = temp + operations[(int)(records[1].type)] + numbers[records[1].index2];
                    }
                    else
                    {
                        firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + temp;
                    }
                        
                }
            }
            else
            {
                // A sum or difference subtracted from a number needs brackets, as in 9-(2+3).
                if(records[1].type==PointGame24.OperationType.Reduce&& records[1].index2==-1)
                {
                    if(records[0].type==PointGame24.OperationType.Reduce|| records[0].type == PointGame24.OperationType.Add)
                    {
                        firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + "(" + temp + ")";
                    }
                    else
                    {
                        if (records[1].index1 == -1)
                        {
                            firstStr = temp + operations[(int)(records[1].type)] + numbers[records[1].index2];
                        }
                        else
                        {
                            firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + temp;
                        }
                    }
                    
                }
                else
                {
                    if (records[1].index1 == -1)
                    {
                        firstStr = temp + operations[(int)(records[1].type)] + numbers[records[1].index2];
                    }
                    else
                    {
                        firstStr = numbers[records[1].index1] + operations[(int)(records[1].type)] + temp;
                    }
                }
                
            }

            // The same rules apply one level up: firstStr is the two-step expression, and -2 in
            // records[2] shows its side next to the last original number.
            if (records[2].type == PointGame24.OperationType.Multiplication || records[2].type == PointGame24.OperationType.division)
            {
                if (records[1].type==PointGame24.OperationType.Add || records[1].type == PointGame24.OperationType.Reduce)
                {
                    if(records[2].index1==-2)
                    {
                        secondStr = "(" + firstStr+ ")" + operations[(int)(records[2].type)] + numbers[records[2].index2];
                    }
                    else
                    {
                        secondStr = numbers[records[2].index1] + operations[(int)(records[2].type)] + "(" + firstStr +")";
                    }
                    
                }
                else if(records[1].type == PointGame24.OperationType.division &&records[2].index2 == -2&&records[2].type==PointGame24.OperationType.division)
                {
                    // records[1].type is division here, the same as records[2].type, so ÷ is
                    // printed.
                    secondStr = numbers[records[2].index1] + operations[(int)(records[1].type)] + "(" + firstStr + ")";
                }
                else
                {
                    if (records[2].index1 == -2)
                    {
                        secondStr = firstStr + operations[(int)(records[2].type)] + numbers[records[2].index2];
                    }
                    else
                    {
                        secondStr = numbers[records[2].index1] + operations[(int)(records[2].type)] + firstStr;
                    }
                }
            }
            else
            {
                if (records[2].type == PointGame24.OperationType.Reduce && records[2].index2 == -2)
                {
                    if (records[1].type == PointGame24.OperationType.Reduce || records[1].type == PointGame24.OperationType.Add)
                    {
                        secondStr = numbers[records[2].index1] + operations[(int)(records[2].type)]+"(" +firstStr+")" ;
                    }
                    else
                    {
                        if (records[2].index1 == -2)
                        {
                            secondStr = firstStr + operations[(int)(records[2].type)] + numbers[records[2].index2];
                        }
                        else
                        {
                            secondStr = numbers[records[2].index1] + operations[(int)(records[2].type)] + firstStr;
                        }
                    }
                }
                else
                {
                    if (records[2].index1 == -2)
                    {
                        secondStr = firstStr + operations[(int)(records[2].type)] + numbers[records[2].index2];
                    }
                    else
                    {
                        secondStr = numbers[records[2].index1] + operations[(int)(records[2].type)] + firstStr;
                    }
                }

            }

            // In the chain case the whole expression is secondStr, the third step wrapped around
            // the first two.
            result = secondStr;
        }
        
        return result;
    }



}
