// Stand-in for PixelCrushers.DialogueSystem.Lua: the Lua environment, handed to MoonSharp.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MoonSharp.Interpreter;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        static Script environment;

        // One script shared by every conversation, with the Variable table.
        internal static Script Environment
        {
            get
            {
                if (environment == null)
                {
                    NotUnity();
                    environment = new Script(CoreModules.Preset_SoftSandbox);
                    // Only the Variable table is created; the Dialogue System's Lua environment
                    // also holds Actor, Item, Location and Conversation tables.
                    environment.Globals["Variable"] = new Table(environment);
                }
                return environment;
            }
        }

        // This assembly is named UnityEngine, so MoonSharp would take the host for Unity and set up a
        // Unity asset script loader that fails; its platform detection is marked done and not Unity.
        static void NotUnity()
        {
            try
            {
                Type detector = typeof(Script).Assembly.GetType("MoonSharp.Interpreter.Platforms.PlatformAutoDetector");
                const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
                FieldInfo done = detector == null ? null : detector.GetField("m_AutoDetectionsDone", flags);
                FieldInfo clr4 = detector == null ? null : detector.GetField("<IsRunningOnClr4>k__BackingField", flags);
                if (done != null && clr4 != null && !(bool)done.GetValue(null))
                {
                    clr4.SetValue(null, true);
                    done.SetValue(null, true);
                }
            }
            catch (Exception)
            {
                // Detection then runs as usual.
            }
        }

        internal static Table Variables
        {
            get { return Environment.Globals.Get("Variable").Table; }
        }

        // Makes a C# method callable from Lua as a global function.
        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            if (method == null)
            {
                Debug.LogWarning("Dialogue System: Can't register Lua function " + functionName + ": no method");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            Environment.Globals[functionName] = DynValue.NewCallback((context, args) =>
            {
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    values[i] = FromLua(i < args.Count ? args[i] : DynValue.Nil, parameters[i].ParameterType);
                object result;
                try
                {
                    result = method.Invoke(method.IsStatic ? null : target, values);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                return method.ReturnType == typeof(void) ? DynValue.Nil : ToLua(result);
            }, functionName);
        }

        // Runs statements; an error is logged and the conversation goes on.
        internal static void Run(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return;
            Evaluate(code, code);
        }

        // True when the condition expression holds; empty holds, an error does not.
        internal static bool IsTrue(string conditions)
        {
            if (string.IsNullOrWhiteSpace(conditions))
                return true;
            DynValue result = Evaluate("return (" + conditions + ")", conditions);
            return result != null && result.CastToBool();
        }

        // The value of an expression, or null after an error.
        internal static DynValue Value(string expression)
        {
            return Evaluate("return (" + expression + ")", expression);
        }

        static DynValue Evaluate(string chunk, string code)
        {
            try
            {
                return Environment.DoString(chunk);
            }
            catch (InterpreterException e)
            {
                Debug.LogError("Dialogue System: Lua code '" + code + "' threw exception '" + e.DecoratedMessage + "'");
            }
            catch (Exception e)
            {
                Debug.LogError("Dialogue System: Lua code '" + code + "' threw exception '" + e.Message + "'");
                UnityEngine.Engine.Report(e);
            }
            return null;
        }

        internal static DynValue ToLua(object value)
        {
            switch (value)
            {
                case null:
                    return DynValue.Nil;
                case DynValue d:
                    return d;
                case bool b:
                    return DynValue.NewBoolean(b);
                case string s:
                    return DynValue.NewString(s);
                case Enum e:
                    return DynValue.NewString(e.ToString());
                case IConvertible c when value is sbyte || value is byte || value is short || value is ushort
                    || value is int || value is uint || value is long || value is ulong
                    || value is float || value is double || value is decimal:
                    return DynValue.NewNumber(c.ToDouble(null));
                default:
                    return DynValue.FromObject(Environment, value);
            }
        }

        static object FromLua(DynValue value, Type type)
        {
            if (type == typeof(DynValue))
                return value;
            if (type == typeof(string))
                return value.IsNil() ? null : value.CastToString();
            if (type == typeof(bool))
                return value.CastToBool();
            if (type.IsEnum)
                return Enum.Parse(type, value.CastToString());
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double? number = value.CastToNumber();
                return Convert.ChangeType(number ?? 0d, type);
            }
            if (type == typeof(object))
                return value.ToObject();
            return value.ToObject(type);
        }
    }
}
