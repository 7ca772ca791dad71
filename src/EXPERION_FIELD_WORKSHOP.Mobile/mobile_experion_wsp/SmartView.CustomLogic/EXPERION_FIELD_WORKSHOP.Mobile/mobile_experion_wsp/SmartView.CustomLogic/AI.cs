/*
 * Binds a gauge screen's graphic objects and three screen tags (Header, Value, Unit), then shows
 * the Value tag as text and turns a needle image to match it. The Document setter must run first:
 * it captures the window and resolves each graphic object by name, and all later members read
 * those fields. Tags are swapped through setScreenTag, which raises ScreenTagChanging and
 * ScreenTagChanged around each real change. Each Func____ method has GetTags and GetScreenTags
 * companions that list the tag properties it reads. The window lives in a static field, so all
 * instances share it, and Dispose clears it for all of them.
 */
using System;
using System.Linq;

using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;

namespace SmartView.CustomLogic
{
	/// <summary>
	/// Summary description for AI.
	/// </summary>

	public class AI : IDocumentLogic, IDisposable
	{

		public IGDocumentWrapper Document 
		{ 
			set
			{
				// The window goes into a static field, so the last instance given a document sets
				// it for every instance.
				m_oWindow = value.getWindow();

				// A wrong object type under a name throws InvalidCastException here. A null lookup
				// result stays null, and Dispose checks for that.
				m_Rectangle1 = (IRectangle) value.getScriptGraphicObjectByName("Rectangle1");
				m_Bitmap24 = (IBitmap) value.getScriptGraphicObjectByName("Bitmap24");
				m_Image2 = (IBitmap) value.getScriptGraphicObjectByName("Image2");
				m_Label2 = (ILabel) value.getScriptGraphicObjectByName("Label2");
				m_Label1 = (ILabel) value.getScriptGraphicObjectByName("Label1");
				m_Label3 = (ILabel) value.getScriptGraphicObjectByName("Label3");
				m_Label4 = (ILabel) value.getScriptGraphicObjectByName("Label4");
			}
		}
		
		#region IGWindow Property Members
		
		private static IGWindow m_oWindow;
		
		private static IGWindow Window { get { return m_oWindow;} }
		
		private static bool IsRunningWeb = false;
		
		#endregion
		
		#region IGWindow Property Members

		/// <summary>
		/// These window wrappers throw NullReferenceException if they run before the Document
		/// setter or after Dispose.
		/// </summary>
		private static double Width 
		{
			get 
			{ 
				return m_oWindow.Width;
			} 
			set
			{
				m_oWindow.Width = value;
			}
		}
			
		private static double Height 
		{
			get 
			{ 
				return m_oWindow.Height;
			} 
			set
			{
				m_oWindow.Height = value;
			}
		}
			
		private static double Left 
		{
			get 
			{ 
				return m_oWindow.Left;
			} 
			set
			{
				m_oWindow.Left = value;
			}
		}
			
		private static double Top 
		{
			get 
			{ 
				return m_oWindow.Top;
			} 
			set
			{
				m_oWindow.Top = value;
			}
		}

		private static string Title 
		{
			get 
			{ 
				return m_oWindow.Title;
			} 
			set
			{
				m_oWindow.Title = value;
			}
		}

		#endregion
		
		#region IGWindow Method Members

		private static void Maximize()
		{
			m_oWindow.Maximize();
		}

			
		private static void Minimize()
		{
			m_oWindow.Minimize();
		}
			
		private static void Restore()
		{
			m_oWindow.Restore();
		}

			
		private static void Close()
		{
			m_oWindow.Close();
		}
		
		private static void Print(string title)
		{
			m_oWindow.Print(title);
		}
		
		#endregion
		
		#region Screen Object Accessor
			
		private IRectangle Rectangle1
		{
			get {return m_Rectangle1;}
		} 			
		
		private IBitmap Bitmap24
		{
			get {return m_Bitmap24;}
		} 			
		
		private IBitmap Image2
		{
			get {return m_Image2;}
		} 			
		
		private ILabel Label2
		{
			get {return m_Label2;}
		} 			
		
		private ILabel Label1
		{
			get {return m_Label1;}
		} 			
		
		private ILabel Label3
		{
			get {return m_Label3;}
		} 			
		
		private ILabel Label4
		{
			get {return m_Label4;}
		} 			
		
		
		private IRectangle m_Rectangle1; 	
		private IBitmap m_Bitmap24; 	
		private IBitmap m_Image2; 	
		private ILabel m_Label2; 	
		private ILabel m_Label1; 	
		private ILabel m_Label3; 	
		private ILabel m_Label4; 	
		#endregion
		
		#region Screen Tags Accessor
		
		private Kernel.Tag.ScriptTagWrapper Header
		{
			get {return m_Header;}
			set 
			{
				// Only the tag names are compared. A new wrapper with the same _Name is dropped,
				// and no events fire. A null value throws here.
				if (m_Header._Name != value._Name)
				{
					OnScreenTagChanging("Header");
					m_Header = value;
					OnScreenTagChanged("Header");
				}
			}
		}
		private Kernel.Tag.ScriptTagWrapper Value
		{
			get {return m_Value;}
			set 
			{
				if (m_Value._Name != value._Name)
				{
					OnScreenTagChanging("Value");
					m_Value = value;
					OnScreenTagChanged("Value");
				}
			}
		}
		private Kernel.Tag.ScriptTagWrapper Unit
		{
			get {return m_Unit;}
			set 
			{
				if (m_Unit._Name != value._Name)
				{
					OnScreenTagChanging("Unit");
					m_Unit = value;
					OnScreenTagChanged("Unit");
				}
			}
		}
		
		public void setScreenTag(string varName, Kernel.Tag.ScriptTagWrapper tag)
		{
			// Names match without regard to case, and unknown names are ignored without error. A
			// null varName throws.
			switch (varName.ToUpper())
			{
				case "HEADER":
					this.Header = tag;
					break;
				case "VALUE":
					this.Value = tag;
					break;
				case "UNIT":
					this.Unit = tag;
					break;
			}
		}
		
		public Kernel.Tag.ScriptTagWrapper getScreenTag(string varName)
		{
			switch (varName.ToUpper())
			{
				case "HEADER":
					return this.Header;
				case "VALUE":
					return this.Value;
				case "UNIT":
					return this.Unit;
			}
		
			// Unknown names give null, which callers must expect.
			return null;
		}
		
		
        public object getScreenTagValue(string screenTagExpr)
        {
        	try
            {
        		// Example: "#Value.MinValue" splits to ["#Value","MinValue"] and "#" is stripped.
        		// If the tag's _Name is "a/b/Tank1", the path becomes "Tank1.MinValue" before it
        		// is normalized. Any failure, such as an unknown tag name, returns null.
        		string[] arr = new string[1] { screenTagExpr };
		
				if (screenTagExpr.Contains('.')) arr = screenTagExpr.Split('.');
				
                string varRuntimePath = getScreenTag(arr[0].Replace("#", ""))._Name.Split('/').Last();
				
				if (arr.Length > 1) for (int i=1; i<arr.Length; i++) varRuntimePath += '.' + arr[i];
				
				return Kernel.Tag.ScreenTagItem.NormalizeRuntimeCall(varRuntimePath);
            }
            catch
            {
            }
            
			return null;
        }
		#endregion
		#region OnScreenTagChanging Event Handing
		public event ScreenTagChangingHandler ScreenTagChanging;
	
		public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			// Any handler with the same method and target is removed first, so one handler is
			// never subscribed twice.
			if (ScreenTagChanging == null) 
			{
				ScreenTagChanging += handler;
			}
			else
			{
				UnregisterOnScreenTagChanging(handler);
				ScreenTagChanging += handler;
			}		
		}

		public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if (ScreenTagChanging != null) 
			{
				foreach (Delegate deleg in ScreenTagChanging.GetInvocationList())
				{
					// Matching on Method and Target catches delegates that were created separately
					// but are equal, and it removes every copy.
					if (deleg.Method == handler.Method && deleg.Target == handler.Target)
					{
						ScreenTagChanging -= (ScreenTagChangingHandler)deleg;
					}
				}
			}
		}

		/// <summary>
		/// Fires before the field is replaced, so handlers still see the old tag.
		/// </summary>
		private void OnScreenTagChanging(string screenTag)
		{
			if (ScreenTagChanging != null) 
			{
				ScreenTagChanging(screenTag); 
			}			
		}
		#endregion
		#region OnScreenTagChanged Event Handing
		public event ScreenTagChangedHandler ScreenTagChanged;		
		
		public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (ScreenTagChanged == null) 
			{
				ScreenTagChanged += handler;
			}
			else
			{
				UnregisterOnScreenTagChanged(handler);
				ScreenTagChanged += handler;
			}		
		}

		public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (ScreenTagChanged != null) 
			{
				foreach (Delegate deleg in ScreenTagChanged.GetInvocationList())
				{
					if (deleg.Method == handler.Method && deleg.Target == handler.Target)
					{
						ScreenTagChanged -= (ScreenTagChangedHandler)deleg;
					}
				}
			}
		}

		/// <summary>
		/// Fires after the replacement, so getScreenTag returns the new tag.
		/// </summary>
		private void OnScreenTagChanged(string screenTag)
		{
			if (ScreenTagChanged != null) 
			{
				ScreenTagChanged(screenTag); 
			}			
		}
		#endregion
				
				
		
		#region IDisposable Member Functions

		public void Dispose()
		{
				
			#region Dispose Screen Objects

			// Only the graphic objects are disposed. The window is just released, not closed.
			if (Rectangle1 != null) Rectangle1.Dispose();
			if (Bitmap24 != null) Bitmap24.Dispose();
			if (Image2 != null) Image2.Dispose();
			if (Label2 != null) Label2.Dispose();
			if (Label1 != null) Label1.Dispose();
			if (Label3 != null) Label3.Dispose();
			if (Label4 != null) Label4.Dispose();
			#endregion
			
			m_oWindow = null;
		}

		#endregion

		#region Event Member Functions

		/// <summary>
		/// Turns the needle across a 180-degree sweep. Example: Value 50, MinValue 0, MaxValue 200
		/// gives offset 50 and percentPerUnit 0.5. The angle is then 50*0.5*1.8 = 45, so
		/// Image2.Angle is -45. MinValue maps to -90 and MaxValue to +90.
		/// </summary>
		public void Func____157b9a8d_ddc6_4719_8043_51f3f013b272(Kernel.Logic.ILogicalUnit sender) {
		


            double PV = (double)Value.Value;

            string pu = (string)Unit.Value;

            // Two decimals with the unit appended and no space, so 12.5 and "bar" become
            // "12.50bar". The decimal separator follows the current culture.
            Label2.Text = PV.ToString("F2") + pu;

            double min = (double)Value.GetMember(".MinValue").Value;

            double offset = PV - min;

            // 100 divided by the span gives the percent per engineering unit, and the 1.8 factor
            // then turns percent into degrees of a half circle.
            double percentPerUnit = (double)(100 / (Value.GetMember(".MaxValue").Value - Value.GetMember(".MinValue").Value));

            double angle = offset * percentPerUnit * 1.8;

            Image2.Angle = angle-90;

		}

		/// <summary>
		/// An empty array: the handler names no direct tags, only the screen tags listed below.
		/// </summary>
		public Kernel.Tag.ITagProperty[] GetTags157b9a8d_ddc6_4719_8043_51f3f013b272(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[0];
			return collTags;
		}
        public Kernel.Tag.ITagProperty[] GetScreenTags157b9a8d_ddc6_4719_8043_51f3f013b272(){
			// Value, Unit, MinValue and MaxValue are the four properties the handler reads. If one
			// lookup throws, the later slots stay null and the array is still returned partly
			// filled.
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[4];
			try 
			{
				collTags[0] = Value.GetSubscribedProperty(0);
				collTags[1] = Unit.GetSubscribedProperty(0);
				collTags[2] = Value.GetMember(".MinValue").GetSubscribedProperty(0);
				collTags[3] = Value.GetMember(".MaxValue").GetSubscribedProperty(0);
			} 
			catch (Exception) 
			{
			}
			return collTags;
		}
		/// <summary>
		/// Returns the Header tag's value. The parameter is not read.
		/// </summary>
		public object Func____8929188d_0e78_48ba_87da_e216a1de4d09(Kernel.Tag.ITagProperty[] Dynamic_Tag_Var_For_Script){
			return Header.Value;
		}

		public Kernel.Tag.ITagProperty[] GetTags8929188d_0e78_48ba_87da_e216a1de4d09(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[0];
			return collTags;
		}
        public Kernel.Tag.ITagProperty[] GetScreenTags8929188d_0e78_48ba_87da_e216a1de4d09(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[1];
			// Unlike the four-slot version, this has no try block, so exceptions reach the caller.
			collTags[0] = Header.GetSubscribedProperty(0);
			return collTags;
		}
		public object Func____9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6(Kernel.Tag.ITagProperty[] Dynamic_Tag_Var_For_Script){
			// Returns the MinValue member that the needle uses as its zero point.
			return Value.GetMember(".MinValue").Value;
		}

		public Kernel.Tag.ITagProperty[] GetTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[0];
			return collTags;
		}
        public Kernel.Tag.ITagProperty[] GetScreenTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[1];
			// Subscribes only to MinValue, which is the one property its Func____ reads.
			collTags[0] = Value.GetMember(".MinValue").GetSubscribedProperty(0);
			return collTags;
		}
		public object Func____aa1b134a_6089_4997_9d39_bbba63fe7f0a(Kernel.Tag.ITagProperty[] Dynamic_Tag_Var_For_Script){
			// Returns the MaxValue member that sets the needle's full-scale end.
			return Value.GetMember(".MaxValue").Value;
		}

		public Kernel.Tag.ITagProperty[] GetTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[0];
			return collTags;
		}
        public Kernel.Tag.ITagProperty[] GetScreenTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a(){
			Kernel.Tag.ITagProperty[] collTags = new Kernel.Tag.ITagProperty[1];
			collTags[0] = Value.GetMember(".MaxValue").GetSubscribedProperty(0);
			return collTags;
		}
		/// <summary>
		/// Passes the name "Startup" to the service-client helper.
		/// </summary>
		public void Startup(Kernel.Logic.ILogicalUnit sender){
			#region "Run Service Host Client"
			
			RunServiceClientHelper.RunServiceClient("Startup");
			
			#endregion
		}

		#endregion
		/// <summary>
		/// Fields start as Default, so the setters' _Name comparison has a non-null old value on
		/// the first assignment.
		/// </summary>
		private Kernel.Tag.ScriptTagWrapper m_Header = Kernel.Tag.ScriptTagWrapper.Default;
		private Kernel.Tag.ScriptTagWrapper m_Value = Kernel.Tag.ScriptTagWrapper.Default;
		private Kernel.Tag.ScriptTagWrapper m_Unit = Kernel.Tag.ScriptTagWrapper.Default;
	} 
}
