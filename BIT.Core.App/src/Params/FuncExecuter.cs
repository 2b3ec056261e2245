/*
 * Evaluates expression text in two ways. One registers a single delegate in a DynamicExpresso
 * interpreter and evaluates the text. The other parses a call such as "name(args)" and
 * reflectively invokes the public method "__name" on a given object. Arguments are typed from
 * their text, and an optional bracketed list becomes a typed array that is passed as the last
 * argument.
 */
using DynamicExpresso;
using System;
using System.Globalization;

namespace BIT.Core.App.Params
{
    public static class FuncExecuter
    {

        public static object ExecuteExpression(Delegate func, string funcName, string expressionText)
        {

            // A fresh interpreter on each call, so no function or variable carries over between
            // calls.
            Interpreter interpreter = new Interpreter();
            interpreter.SetFunction(funcName, func);

            return interpreter.Eval(expressionText);
        }

        public static object ExecuteMethod(object executer, string expression)
        {
            var executerType = executer.GetType();

            var i = expression.IndexOf('(');
            var ii = expression.IndexOf(')');

            // The name is the text before the first '('. Without a '(' the index is -1 and
            // Substring throws.
            var fName = expression.Substring(0, i).Trim();
            // GetMethod(string) sees public methods only. A missing or ambiguous name does not
            // invoke anything.
            var method = executerType.GetMethod("__" + fName);

            if (method == null)
                return null;

            // array parameter
            var indeces1 = expression.IndexOf('[');
            var indeces2 = expression.IndexOf(']');

            string expStr2 = expression;

            bool hasArrayParam = false;
            Array array_param = new object[0];

            // Only the first '[' and the first ']' count, and '[' must not be the first character.
            // The brackets and their contents are cut out, so the commas inside do not split the
            // argument list.
            if (indeces1 > 0 && indeces2 > 0)
            {
                expStr2 = expression.Substring(0, indeces1) + expression.Substring(indeces2 + 1, expression.Length - indeces2 - 1);

                var nums = expression.Substring(indeces1 + 1, indeces2 - indeces1 - 1).Replace(" ", "").Split(',');

                if (nums.Length > 0)
                {
                    hasArrayParam = true;
                    Type array_type = typeof(string);

                    // The element type is chosen from the first element only: uint, then invariant
                    // double, then bool, else string. Every other element must convert to that
                    // type, or ChangeType throws. Example: "[1.5, 2]" gives double[] { 1.5, 2.0 }.
                    if (uint.TryParse(nums[0], out uint result1))
                    {
                        array_type = typeof(uint);
                    }
                    else
                        if (double.TryParse(nums[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double result2))
                    {
                        array_type = typeof(double);
                    }
                    else
                        if (bool.TryParse(nums[0], out bool result3))
                    {
                        array_type = typeof(bool);
                    }

                    array_param = Array.CreateInstance(array_type, nums.Length);
                    for (int k = 0; k < nums.Length; k++)
                    {
                        array_param.SetValue(Convert.ChangeType(nums[k], array_type, CultureInfo.InvariantCulture), k);
                    }
                }
            }


            i = expStr2.IndexOf('(');
            ii = expStr2.IndexOf(')');

            // Example: "f(3, [1,2])" becomes "f(3, )". The inner text "3, " loses its spaces and
            // splits into { "3", "" }, giving two slots.
            var prms = expStr2.Substring(i + 1, ii - i - 1).Replace(" ", string.Empty).Split(',');
            // Empty parentheses give no argument, unless a bracketed list fills the only slot.
            if (!hasArrayParam && prms.Length == 1 && prms[0].Length == 0)
                prms = new string[0];
            var parameters = new object[prms.Length];

            var argIndex = 0;
            foreach (var str in prms)
            {
                // Each argument takes the first parse that succeeds: uint, then invariant double,
                // then bool. Otherwise it stays a string with surrounding double quotes trimmed.
                // For example, "-2" is not a uint, so it becomes the double -2.0.
                if (uint.TryParse(str, out uint result1))
                {
                    parameters[argIndex] = result1;
                }
                else
                    if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double result2))
                {
                    parameters[argIndex] = result2;
                }
                else
                    if (bool.TryParse(str, out bool result3))
                {
                    parameters[argIndex] = result3;
                }
                else
                {
                    parameters[argIndex] = str.Trim('\"');
                }

                argIndex++;
            }

            // The array always takes the last slot, whatever position the brackets held.
            if (hasArrayParam) parameters[parameters.Length - 1] = array_param;


            // Invoke throws if the count or types of the arguments do not match the method's
            // parameters.
            return method.Invoke(executer, parameters);
        }

    }

}
