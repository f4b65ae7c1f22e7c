/*
 * A custom reflection Binder that picks fields, methods and properties using only widening
 * primitive conversions, plus a static helper that finds a method by name and parameter types.
 * Every selection method walks its candidate array in order and returns the first member whose
 * parameters or type accept the inputs, or null when none do. CanConvertFrom holds the conversion
 * table they all share, and ChangeType applies it to a value. BindToMethod saves a copy of the
 * caller's arguments in a BinderState before reordering them by parameter name, and
 * ReorderArgumentArray later copies that saved array back, so the two must be used as a pair with
 * the same state object.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input.StylusPlugIns;
using System.Windows;
using System.Globalization;

namespace Sytazo.Paint.Inks.System.Windows.Input.StylusPlugIns
{
    // Replaces the default binder
    internal class Bindf : Binder
    {

        /// <summary>
        /// Returns the first field in match whose type can take value under the widening table, or
        /// null if none can. Because array order decides, an int value with fields typed long and
        /// then double picks the long field. A non-primitive value or field type never matches, and
        /// value must be non-null because ChangeType calls GetType on it.
        /// </summary>
        public override FieldInfo BindToField(BindingFlags bindingAttr, FieldInfo[] match, object value, CultureInfo culture)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Get a field with the same type as value.
            for (int i = 0; i < match.Length; i++)
            {
                if (ChangeType(value, match[i].FieldType, culture) != null)
                {
                    return match[i];
                }
            }

            return null;
        }

        // Select the method based on the name and the parameter types.
        public override MethodBase BindToMethod
        (
            BindingFlags bindingAttr,
            MethodBase[] match,
            ref object[] args,
            ParameterModifier[] modifiers,
            CultureInfo culture,
            string[] names,
            out object state
        )
        {
            // Store the arguments to the method in a state object, because
            // they could be changed.
            BinderState myBinderState = new BinderState();
            // The copy is taken before any reordering, so BinderState keeps the arguments in the
            // caller's original order for ReorderArgumentArray to restore.
            object[] arr = new object[args.Length];
            args.CopyTo(arr, 0);  // Copy args into the arr array.
            myBinderState.args = arr;

            state = myBinderState;

            if (match == null)
            {
                throw new ArgumentNullException();
            }

            // Find a method that has parameter types that can be changed to the
            // argument types and return the first one found.
            for (int i = 0; i < match.Length; i++)
            {
                int count = 0;  // Count the parameters that match
                ParameterInfo[] pi = match[i].GetParameters();

                // The number of parameters is the same and the method is
                // a member.
                if (args.Length == pi.Length)
                {
                    // For each position j, named arguments first move the original argument whose
                    // name equals parameter j's name into slot j. For parameters (a, b), names
                    // {"b", "a"} and args {1, 2}, args becomes {2, 1}. args is changed in place
                    // through ref, which is why the original order is kept in the state.
                    for (int j = 0; j < args.Length; j++)
                    {
                        if (names != null)  // Parameter names are supplied.
                        {
                            if (names.Length != args.Length)
                            {
                                throw new ArgumentException("names and args must have the same number of elements.");
                            }

                            // Check that the parameter to be assigned the
                            // value has the same name as the parameter corresponding
                            // to the position in the argument list.
                            for (int index = 0; index < names.Length; index++)
                            {
                                // String.Compare without options is case-sensitive, so a name that
                                // differs only in case does not move its argument.
                                if (String.Compare(pi[j].Name, names[index].ToString()) == 0)
                                {
                                    args[j] = myBinderState.args[index];
                                }
                            }
                        }

                        // Now determine whether the parameter types are compatible.
                        if (ChangeType(args[j], pi[j].ParameterType, culture) != null)
                        {
                            ++count;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // If all the parameters are compatible, return the method.
                    if (count == args.Length)
                    {
                        // count reaches args.Length only if no parameter failed, because the loop
                        // breaks at the first incompatible one. A parameterless method with an
                        // empty args array matches at once, since both counts are zero.
                        return match[i];
                    }
                }
            }

            // Null means no candidate had the same parameter count with every argument
            // convertible. args may already hold values reordered by names at this point.
            return null;
        }

        /// <summary>
        /// Converts only when CanConvertFrom allows the pair, using Convert.ChangeType, and
        /// otherwise, a null value included, returns null, which the callers treat as "not
        /// compatible". An Int16 value
        /// converted to Double gives a boxed double, while a string converted to Int32 gives null
        /// even if the text is numeric.
        /// </summary>
        public override object ChangeType(object value, Type myChangeType, CultureInfo culture)
        {
            if (value != null && CanConvertFrom(value.GetType(), myChangeType))
            {
                return Convert.ChangeType(value, myChangeType);
            }

            return null;
        }

        // If the BindToMethod method reordered the arguments, reorder them back.
        public override void ReorderArgumentArray(ref object[] args, object state)
        {
            ((BinderState)state).args.CopyTo(args, 0);
            return;
        }


        // Return the method that has a parameter array that matches the types
        // of the arguments.
        public override MethodBase SelectMethod
        (
            BindingFlags bindingAttr,
            MethodBase[] match,
            Type[] types,
            ParameterModifier[] modifiers
        )
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Works like BindToMethod but on declared argument types instead of values, with no
            // name handling and no argument copy. The first candidate with the same parameter
            // count, whose every parameter type can be reached from the matching entry of types,
            // is returned.
            for (int i = 0; i < match.Length; i++)
            {
                int count = 0;
                ParameterInfo[] pi = match[i].GetParameters();
                if (types.Length == pi.Length)
                {
                    for (int j = 0; j < types.Length; j++)
                    {
                        if (!CanConvertFrom(types[j], pi[j].ParameterType))
                        {
                            break;
                        }

                        ++count;
                    }

                    if (count == types.Length)
                    {
                        return match[i];
                    }
                }
            }

            return null;
        }


        //Return a property that matches the indexes and return type.
        public override PropertyInfo SelectProperty
        (
            BindingFlags bindingAttr,
            PropertyInfo[] match,
            Type returnType,
            Type[] indexes,
            ParameterModifier[] modifiers
        )
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            // Index parameter types are checked position by position as in SelectMethod. The
            // requested returnType must also widen to the property type, so asking for an int
            // return accepts a long property but not the reverse. A non-indexed property needs an
            // empty indexes array.
            for (int i = 0; i < match.Length; i++)
            {
                int count = 0;
                ParameterInfo[] pi = match[i].GetIndexParameters();
                if (indexes.Length == pi.Length)
                {
                    for (int j = 0; j < indexes.Length; j++)
                    {
                        if (!CanConvertFrom(indexes[j], pi[j].ParameterType))
                        {
                            break;
                        }

                        ++count;
                    }
                    if (count == indexes.Length && CanConvertFrom(returnType, match[i].PropertyType))
                    {
                        return match[i];
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Answers only for primitive pairs. Identical type codes always pass, Boolean to Boolean
        /// included, and otherwise only the widening conversions listed below pass, such as Byte to
        /// Int32 or Int32 to Double. A non-primitive type on either side gives false even when both
        /// sides are the same type, so Decimal and String never match, and narrowing such as Int64
        /// to Int32 also gives false.
        /// </summary>
        private bool CanConvertFrom(Type type1, Type type2)
        {
            if (type1.IsPrimitive && type2.IsPrimitive)
            {
                TypeCode tc1 = Type.GetTypeCode(type1);
                TypeCode tc2 = Type.GetTypeCode(type2);

                if (tc1 == tc2)
                {
                    return true;
                }

                // Char widens to UInt16, UInt32, Int32, the 64-bit integers and the floating
                // types; Char to Int16 is rejected.
                if (tc1 == TypeCode.Char)
                {
                    if (tc2 == TypeCode.UInt16)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.Byte)
                {
                    // Byte is the only source type here that may become Char.
                    if (tc2 == TypeCode.Char)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt16)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int16)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.SByte)
                {
                    // Signed sources never widen to unsigned types, so SByte passes only to the
                    // larger signed integers and the floating types.
                    if (tc2 == TypeCode.Int16)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.UInt16)
                {
                    if (tc2 == TypeCode.UInt32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.UInt64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.Int16)
                {
                    if (tc2 == TypeCode.Int32)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.UInt32)
                {
                    if (tc2 == TypeCode.UInt64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.Int32)
                {
                    if (tc2 == TypeCode.Int64)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.UInt64)
                {
                    if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.Int64)
                {
                    if (tc2 == TypeCode.Single)
                    {
                        return true;
                    }
                    else if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (tc1 == TypeCode.Single)
                {
                    if (tc2 == TypeCode.Double)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Reached for non-primitive pairs, and for Double, Boolean and other primitive sources
            // that have no widening branch when the codes differ.
            return false;
        }
        /// <summary>
        /// Searches all public, non-public, static and instance methods by default, then keeps a
        /// method when each entry of types equals some parameter type, regardless of position or
        /// extra parameters. With types {typeof(int)}, both Foo(int) and Foo(string, int) qualify,
        /// and whichever GetMethods lists first is returned. A null types skips the parameter test.
        /// First throws InvalidOperationException when nothing qualifies, so this never returns
        /// null.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string name, Type[] types, BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
        {
            return type.GetMethods(bindingAttr)
                   .Where(mi => mi.Name == name)
                   .Where(mi =>
                   {
                       if (types == null)
                           return true;

                       ParameterInfo[] pis = mi.GetParameters();

                       return types.All(temp => pis.Any(pm => pm.ParameterType == temp));
                   })
                   .First();
        }

        // State object to be returned by the BindToMethod method and accepted by
        // the ReorderArgumentArray method.
        private class BinderState
        {
            /// <summary>
            /// Original argument order captured by BindToMethod and copied back by
            /// ReorderArgumentArray.
            /// </summary>
            public Object[] args;
        }
    }

}
