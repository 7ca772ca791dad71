// Stand-in of the HMI runtime (SmartView): its screen side, a document holding a window and graphic objects by name.
// It draws nothing; it keeps what the screen logic sets, for the start in example/ and for the tests.
using System;
using System.Collections.Generic;

namespace Graphics
{
	public interface IGWindow
	{
		double Width { get; set; }
		double Height { get; set; }
		double Left { get; set; }
		double Top { get; set; }
		string Title { get; set; }
		void Maximize();
		void Minimize();
		void Restore();
		void Close();
		void Print(string title);
	}

	public interface IGDocumentWrapper
	{
		IGWindow getWindow();
		object getScriptGraphicObjectByName(string name);
	}

	public class GWindow : IGWindow
	{
		public double Width { get; set; }
		public double Height { get; set; }
		public double Left { get; set; }
		public double Top { get; set; }
		public string Title { get; set; }

		// The stand-in has no screen to show a window on.
		public void Maximize() { }
		public void Minimize() { }
		public void Restore() { }
		public void Close() { }
		public void Print(string title) { }
	}

	public class GDocument : IGDocumentWrapper
	{
		private readonly IGWindow m_oWindow;
		private readonly Dictionary<string, object> m_Objects = new Dictionary<string, object>();

		public GDocument(IGWindow window)
		{
			m_oWindow = window;
		}

		public void Add(string name, object graphicObject)
		{
			m_Objects[name] = graphicObject;
		}

		public IGWindow getWindow()
		{
			return m_oWindow;
		}

		public object getScriptGraphicObjectByName(string name)
		{
			object graphicObject;
			m_Objects.TryGetValue(name, out graphicObject);
			return graphicObject;
		}
	}
}

namespace Graphics.Objects.ScriptObjects
{
	public interface IRectangle : IDisposable
	{
	}

	public interface IBitmap : IDisposable
	{
		double Angle { get; set; }
	}

	public interface ILabel : IDisposable
	{
		string Text { get; set; }
	}

	public class GraphicObject : IRectangle, IBitmap, ILabel
	{
		public double Angle { get; set; }
		public string Text { get; set; }
		public bool Disposed { get; private set; }

		public void Dispose()
		{
			Disposed = true;
		}
	}
}
