using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;

namespace Enterprise.Tests.P009
{
	/// <summary>
	/// Stands between a WebBrowser and Mono's browser engine, which has none here and keeps neither the address nor the
	/// page it is given, and records them: the addresses the browser navigates to and the HTML it is to show.
	/// </summary>
	sealed class BrowserRecorder : RealProxy
	{
		private readonly object m_engine;
		private readonly List<string> m_shown;

		private BrowserRecorder(Type type, object engine, List<string> shown) : base(type)
		{
			m_engine = engine;
			m_shown = shown;
		}

		/// <summary>Puts a recorder in front of the browser's engine; the list fills as the browser is used.</summary>
		public static List<string> Attach(WebBrowser browser)
		{
			FieldInfo engine = typeof(WebBrowserBase).GetField("webHost", BindingFlags.Instance | BindingFlags.NonPublic);
			List<string> shown = new List<string>();
			engine.SetValue(browser, new BrowserRecorder(engine.FieldType, engine.GetValue(browser), shown).GetTransparentProxy());
			return shown;
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage)message;
			MethodInfo method = (MethodInfo)call.MethodBase;
			object result = null;
			// Navigate goes to Navigation.Go, DocumentText to Document.DocumentElement.OuterHTML
			if (call.MethodName == "Go" || call.MethodName == "set_OuterHTML")
				m_shown.Add((string)call.Args[0]);
			else if (m_engine != null)
				result = method.Invoke(m_engine, call.Args);
			else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
				result = Activator.CreateInstance(method.ReturnType);
			if (call.MethodName == "get_Navigation" || call.MethodName == "get_Document" || call.MethodName == "get_DocumentElement")
				result = new BrowserRecorder(method.ReturnType, result, m_shown).GetTransparentProxy();
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}
}
