/*
 * Checks screen AI against an in-memory document and a process-wide tag table. The constructor
 * builds seven named GraphicObjects, hands them to the screen in a GDocument and writes fixed
 * values under /Field/AI01. Tests that need the gauge call BindGauge first, then exercise binding,
 * change events, expressions, the guid-named functions, Startup and Dispose. Private fields of AI
 * are read by reflection to see what it holds. The tag table is static, so values persist between
 * tests, and the tests that bind other tags use their own paths under /Case and /Events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;
using Kernel.Tag;
using SmartView.CustomLogic;
using Xunit;

namespace SmartView.CustomLogic.Tests
{
	// Screen AI joined as the runtime joins it: the document set, then the screen tags bound with setScreenTag.
	public class AITests
	{
		private const string Tag = "/Field/AI01";

		private readonly AI m_AI = new AI();
		private readonly GWindow m_oWindow = new GWindow();
		private readonly Dictionary<string, GraphicObject> m_Objects = new Dictionary<string, GraphicObject>();

		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets a fresh screen and
		/// rewrites the five values 20, 10, 50, "bar" and "Tank 2" before it runs.
		/// </summary>
		public AITests()
		{
			GDocument document = new GDocument(m_oWindow);
			foreach (string name in new[] { "Rectangle1", "Bitmap24", "Image2", "Label1", "Label2", "Label3", "Label4" })
			{
				// The same GraphicObject goes into both m_Objects and the document, so assertions
				// can inspect what the screen wrote through the document.
				m_Objects[name] = new GraphicObject();
				document.Add(name, m_Objects[name]);
			}
			m_AI.Document = document;

			new ScriptTagWrapper(Tag).Value = 20.0;
			new ScriptTagWrapper(Tag + ".MinValue").Value = 10.0;
			new ScriptTagWrapper(Tag + ".MaxValue").Value = 50.0;
			new ScriptTagWrapper(Tag + ".Unit").Value = "bar";
			new ScriptTagWrapper(Tag + ".Header").Value = "Tank 2";
		}

		private void BindGauge()
		{
			m_AI.setScreenTag("Header", new ScriptTagWrapper(Tag + ".Header"));
			m_AI.setScreenTag("Value", new ScriptTagWrapper(Tag));
			m_AI.setScreenTag("Unit", new ScriptTagWrapper(Tag + ".Unit"));
		}

		/// <summary>
		/// GetOrAdd returns one object per tag name, so two calls with the same name give the same
		/// reference. The subscription asserts compare these objects by reference and in order.
		/// </summary>
		private static ITagProperty Property(string tagName)
		{
			return new ScriptTagWrapper(tagName).GetSubscribedProperty(0);
		}

		// The window that AI holds, which it keeps in a private static field.
		private static object Window()
		{
			// The field is static, so it is shared by every AI instance and is read with a null
			// target.
			return typeof(AI).GetField("m_oWindow", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		[Fact]
		public void DocumentGivesTheWindowAndTheObjectsByName()
		{
			Assert.Same(m_oWindow, Window());
			foreach (KeyValuePair<string, GraphicObject> item in m_Objects)
			{
				// Each object is expected in an instance field named "m_" plus its document name,
				// for example m_Label2.
				Assert.Same(item.Value, typeof(AI).GetField("m_" + item.Key, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_AI));
			}
		}

		[Fact]
		public void ScreenTagsBindByNameInAnyCaseAndAnUnknownNameBindsNothing()
		{
			ScriptTagWrapper header = new ScriptTagWrapper("/Case/AI02.Header");
			ScriptTagWrapper value = new ScriptTagWrapper("/Case/AI02");
			ScriptTagWrapper unit = new ScriptTagWrapper("/Case/AI02.Unit");
			m_AI.setScreenTag("header", header);
			m_AI.setScreenTag("VALUE", value);
			m_AI.setScreenTag("Unit", unit);
			// Level is not one of the bound names, so getScreenTag("Level") is expected to give
			// null afterwards.
			m_AI.setScreenTag("Level", new ScriptTagWrapper("/Case/AI03"));

			Assert.Same(header, m_AI.getScreenTag("HEADER"));
			Assert.Same(value, m_AI.getScreenTag("value"));
			Assert.Same(unit, m_AI.getScreenTag("uNIT"));
			Assert.Null(m_AI.getScreenTag("Level"));
		}

		[Fact]
		public void BindingAnotherTagRaisesChangingThenChangedAndTheSameTagNone()
		{
			List<string> raised = new List<string>();
			m_AI.RegisterOnScreenTagChanging(screenTag => raised.Add("changing " + screenTag));
			m_AI.RegisterOnScreenTagChanged(screenTag => raised.Add("changed " + screenTag));

			m_AI.setScreenTag("Unit", new ScriptTagWrapper("/Events/AI04.Unit"));
			// This call passes a new wrapper with the same path, and the test expects no further
			// events, so sameness is judged by tag path rather than by object identity.
			m_AI.setScreenTag("Unit", new ScriptTagWrapper("/Events/AI04.Unit"));

			Assert.Equal(new[] { "changing Unit", "changed Unit" }, raised);
		}

		[Fact]
		public void RegisterAddsAHandlerOnceAndUnregisterRemovesIt()
		{
			int changing = 0, changed = 0;
			ScreenTagChangingHandler onChanging = screenTag => changing++;
			ScreenTagChangedHandler onChanged = screenTag => changed++;
			m_AI.RegisterOnScreenTagChanging(onChanging);
			// Each handler is registered twice, yet one bind must count only 1, so a repeated
			// registration is expected to be ignored.
			m_AI.RegisterOnScreenTagChanging(onChanging);
			m_AI.RegisterOnScreenTagChanged(onChanged);
			m_AI.RegisterOnScreenTagChanged(onChanged);
			m_AI.setScreenTag("Value", new ScriptTagWrapper("/Events/AI05"));

			m_AI.UnregisterOnScreenTagChanging(onChanging);
			m_AI.UnregisterOnScreenTagChanged(onChanged);
			// After unregistering, this bind to a different tag must leave both counts at 1.
			m_AI.setScreenTag("Value", new ScriptTagWrapper("/Events/AI06"));

			Assert.Equal(1, changing);
			Assert.Equal(1, changed);
		}

		[Fact]
		public void ScreenTagExpressionGivesTheRuntimeValueOfItsTagPath()
		{
			BindGauge();

			// "#Value.MinValue" is expected to read the tag bound as Value with ".MinValue"
			// appended, giving 10.0 here. "#Level.MinValue" names no bound screen tag, so it gives
			// null.
			Assert.Equal(10.0, m_AI.getScreenTagValue("#Value.MinValue"));
			Assert.Equal("bar", m_AI.getScreenTagValue("#Unit"));
			Assert.Null(m_AI.getScreenTagValue("#Level.MinValue"));
		}

		[Fact]
		public void ValueChangeShowsTheValueWithItsUnitAndTurnsTheNeedle()
		{
			BindGauge();

			m_AI.Func____157b9a8d_ddc6_4719_8043_51f3f013b272(null);

			// With value 20 and unit bar, the label should show the value with two decimals
			// followed by the unit. 20 lies a quarter of the way from 10 to 50, and the needle
			// angle is compared to -45 to 9 decimal places.
			Assert.Equal("20.00bar", m_Objects["Label2"].Text);
			Assert.Equal(-45, m_Objects["Image2"].Angle, 9);
		}

		[Fact]
		public void DynamicPropertiesGiveTheHeaderTheMinimumAndTheMaximum()
		{
			BindGauge();

			Assert.Equal("Tank 2", m_AI.Func____8929188d_0e78_48ba_87da_e216a1de4d09(m_AI.GetScreenTags8929188d_0e78_48ba_87da_e216a1de4d09()));
			Assert.Equal(10.0, m_AI.Func____9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6(m_AI.GetScreenTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6()));
			Assert.Equal(50.0, m_AI.Func____aa1b134a_6089_4997_9d39_bbba63fe7f0a(m_AI.GetScreenTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a()));
		}

		[Fact]
		public void EachFunctionSubscribesToTheScreenTagsItReadsAndNoOtherTags()
		{
			BindGauge();

			// Order matters here: value, unit, minimum, then maximum, each being the shared object
			// that Property returns.
			Assert.Equal(new[] { Property(Tag), Property(Tag + ".Unit"), Property(Tag + ".MinValue"), Property(Tag + ".MaxValue") }, m_AI.GetScreenTags157b9a8d_ddc6_4719_8043_51f3f013b272());
			Assert.Equal(new[] { Property(Tag + ".Header") }, m_AI.GetScreenTags8929188d_0e78_48ba_87da_e216a1de4d09());
			Assert.Equal(new[] { Property(Tag + ".MinValue") }, m_AI.GetScreenTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6());
			Assert.Equal(new[] { Property(Tag + ".MaxValue") }, m_AI.GetScreenTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a());
			// These Get Tags lists are expected to be empty, because each function subscribes only
			// through screen tags.
			Assert.Empty(m_AI.GetTags157b9a8d_ddc6_4719_8043_51f3f013b272());
			Assert.Empty(m_AI.GetTags8929188d_0e78_48ba_87da_e216a1de4d09());
			Assert.Empty(m_AI.GetTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6());
			Assert.Empty(m_AI.GetTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a());
		}

		[Fact]
		public void StartupRunsTheServiceHostClient()
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			// Console output is captured while Startup runs. The finally block restores the
			// previous writer even if Startup throws, so later tests still write to the real
			// console.
			Console.SetOut(output);
			try
			{
				m_AI.Startup(null);
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Contains("Startup", output.ToString());
		}

		[Fact]
		public void DisposeDisposesTheObjectsAndLetsTheWindowGo()
		{
			m_AI.Dispose();

			Assert.All(m_Objects.Values, graphicObject => Assert.True(graphicObject.Disposed));
			// The static window field is expected to be null after Dispose.
			Assert.Null(Window());
		}
	}
}
