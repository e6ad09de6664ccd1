// Excel stand-in, add-in part (h009): loads COM add-ins as Excel does (the [ProgId] classes implementing IDTExtensibility2 in the loaded assemblies)
// and XLL modules (RegisterXLL: the class of the add-in assembly beside the XLL whose nested XLLContainer holds the worksheet
// functions as public static methods).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal class AddinLoader
    {
        private const string XLL_CONTAINER = "XLLContainer";

        private readonly ApplicationClass m_application;
        private readonly List<IDTExtensibility2> m_addins = new List<IDTExtensibility2>();
        private readonly List<IDTExtensibility2> m_xllModules = new List<IDTExtensibility2>();
        private readonly Dictionary<string, MethodInfo> m_functions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<MethodInfo, Func<object[], object>> m_invokers = new Dictionary<MethodInfo, Func<object[], object>>();

        internal AddinLoader(ApplicationClass application)
        {
            m_application = application;
        }

        /// <summary>Creates and connects (OnConnection) every COM add-in of the loaded assemblies.</summary>
        internal void Connect()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || assembly.GlobalAssemblyCache)
                {
                    continue;
                }
                foreach (Type type in exportedTypes(assembly))
                {
                    if (!type.IsAbstract && typeof(IDTExtensibility2).IsAssignableFrom(type) &&
                        type.GetCustomAttributes(typeof(ProgIdAttribute), false).Length > 0)
                    {
                        IDTExtensibility2 addin = (IDTExtensibility2)Activator.CreateInstance(type);
                        Array custom = new object[0];
                        addin.OnConnection(m_application, ext_ConnectMode.ext_cm_Startup, addin, ref custom);
                        m_addins.Add(addin);
                    }
                }
            }
        }

        /// <summary>OnStartupComplete of each add-in, once Excel has started.</summary>
        internal void StartupComplete()
        {
            foreach (IDTExtensibility2 addin in m_addins.ToArray())
            {
                Array custom = new object[0];
                addin.OnStartupComplete(ref custom);
            }
        }

        /// <summary>OnBeginShutdown and OnDisconnection of each add-in and XLL module.</summary>
        internal void Shutdown()
        {
            foreach (IDTExtensibility2 addin in m_addins)
            {
                Array custom = new object[0];
                addin.OnBeginShutdown(ref custom);
            }
            foreach (IDTExtensibility2 addin in m_addins)
            {
                Array custom = new object[0];
                addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            }
            foreach (IDTExtensibility2 module in m_xllModules)
            {
                Array custom = new object[0];
                module.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            }
            m_addins.Clear();
            m_xllModules.Clear();
        }

        /// <summary>
        /// Loads the XLL module that the XLL loader at fileName would load: a class with a nested XLLContainer in an
        /// add-in assembly of the same folder. Its functions become worksheet functions. false when there is none.
        /// </summary>
        internal bool RegisterXll(string fileName)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            bool found = false;
            foreach (IDTExtensibility2 addin in m_addins)
            {
                Assembly assembly = addin.GetType().Assembly;
                // the folder the assembly was loaded from (CodeBase: Location may be a shadow copy)
                if (!string.Equals(Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath), folder, StringComparison.Ordinal)
                    && !string.Equals(Path.GetDirectoryName(assembly.Location), folder, StringComparison.Ordinal))
                {
                    continue;
                }
                foreach (Type type in exportedTypes(assembly))
                {
                    Type container = type.GetNestedType(XLL_CONTAINER, BindingFlags.Public | BindingFlags.NonPublic);
                    if (container == null || type.IsAbstract || !typeof(IDTExtensibility2).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    IDTExtensibility2 module = (IDTExtensibility2)Activator.CreateInstance(type);
                    Array custom = new object[0];
                    module.OnConnection(m_application, ext_ConnectMode.ext_cm_AfterStartup, module, ref custom);
                    m_xllModules.Add(module);
                    foreach (MethodInfo method in container.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    {
                        m_functions[method.Name] = method;
                    }
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Calls the registered worksheet function name; false when there is none.</summary>
        internal bool TryCall(string name, object[] arguments, out object result)
        {
            MethodInfo method;
            result = null;
            if (!m_functions.TryGetValue(name, out method))
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (arguments.Length > parameters.Length)
            {
                throw new FormulaException("#VALUE!");
            }
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object argument = i < arguments.Length ? arguments[i] : Missing.Value;
                if (parameters[i].ParameterType == typeof(string))
                {
                    values[i] = argument == null || argument == Missing.Value ? null : FormulaEvaluator.ToText(argument);
                }
                else
                {
                    values[i] = argument ?? Missing.Value;
                }
            }
            try
            {
                result = invoker(method)(values);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Excel stand-in: {0} failed: {1}", name, ex);
                throw new FormulaException("#VALUE!");
            }
            return true;
        }

        /// <summary>
        /// A direct call of the function (compiled once): reflection's Invoke would take a Missing.Value argument
        /// as "use the default value", while an XLL function receives Missing for an omitted argument.
        /// </summary>
        private Func<object[], object> invoker(MethodInfo method)
        {
            Func<object[], object> call;
            if (!m_invokers.TryGetValue(method, out call))
            {
                ParameterExpression args = Expression.Parameter(typeof(object[]), "args");
                ParameterInfo[] parameters = method.GetParameters();
                Expression[] values = new Expression[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = Expression.Convert(Expression.ArrayIndex(args, Expression.Constant(i)), parameters[i].ParameterType);
                }
                Expression body = Expression.Call(method, values);
                body = method.ReturnType == typeof(void)
                    ? (Expression)Expression.Block(body, Expression.Constant(null))
                    : Expression.Convert(body, typeof(object));
                call = Expression.Lambda<Func<object[], object>>(body, args).Compile();
                m_invokers[method] = call;
            }
            return call;
        }

        private static Type[] exportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return Array.FindAll(ex.Types, t => t != null);
            }
        }
    }
}
