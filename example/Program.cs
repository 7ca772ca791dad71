// Does the HMI runtime's part for screen AI against the stand-in in stubs/: writes the tags, opens the screen,
// fires its value change, evaluates its dynamic properties and screen tag expressions, and closes it.
using System;
using System.Globalization;

using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.Tag;
using SmartView.CustomLogic;

namespace SmartView.Example
{
	public static class Program
	{
		/// <summary>
		/// Base path of the field tag; its limits, unit and header are kept in tags named by adding
		/// a suffix such as ".MinValue" to this path.
		/// </summary>
		private const string Tag = "/Field/AI01";

		public static int Main(string[] args)
		{
			// The first five arguments are required and any further ones are optional; a shorter
			// argument list exits with code 2 before any tag is written.
			if (args.Length < 5)
			{
				Console.Error.WriteLine("usage: dotnet run --project example -- VALUE MIN MAX UNIT HEADER [EXPRESSION...]");
				return 2;
			}

			// Numbers are parsed with the invariant culture, so "12.5" reads the same on every
			// machine, and a malformed number throws FormatException here. Each wrapper is a new
			// object, but the value is stored in a table keyed by tag name, so later wrappers with
			// the same name see it.
			new ScriptTagWrapper(Tag).Value = double.Parse(args[0], CultureInfo.InvariantCulture);
			new ScriptTagWrapper(Tag + ".MinValue").Value = double.Parse(args[1], CultureInfo.InvariantCulture);
			new ScriptTagWrapper(Tag + ".MaxValue").Value = double.Parse(args[2], CultureInfo.InvariantCulture);
			new ScriptTagWrapper(Tag + ".Unit").Value = args[3];
			new ScriptTagWrapper(Tag + ".Header").Value = args[4];

			GDocument document = new GDocument(new GWindow());
			// These names are all added before the document is handed to the screen. The tests
			// build the same set of names.
			foreach (string name in new[] { "Rectangle1", "Bitmap24", "Image2", "Label1", "Label2", "Label3", "Label4" })
			{
				document.Add(name, new GraphicObject());
			}

			AI screen = new AI();
			screen.Document = document;
			screen.setScreenTag("Header", new ScriptTagWrapper(Tag + ".Header"));
			screen.setScreenTag("Value", new ScriptTagWrapper(Tag));
			screen.setScreenTag("Unit", new ScriptTagWrapper(Tag + ".Unit"));
			// The document is set first, then the screen tags are bound, and Startup runs last.
			// The tests use the same order.
			screen.Startup(null);

			screen.Func____157b9a8d_ddc6_4719_8043_51f3f013b272(null);
			Print("header", screen.Func____8929188d_0e78_48ba_87da_e216a1de4d09(screen.GetScreenTags8929188d_0e78_48ba_87da_e216a1de4d09()));
			Print("minimum", screen.Func____9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6(screen.GetScreenTags9c4bfa88_a19b_4d8f_bb11_83f5a4b074a6()));
			Print("maximum", screen.Func____aa1b134a_6089_4997_9d39_bbba63fe7f0a(screen.GetScreenTagsaa1b134a_6089_4997_9d39_bbba63fe7f0a()));
			Print("Label2", ((ILabel) document.getScriptGraphicObjectByName("Label2")).Text);
			Print("Image2 angle", ((IBitmap) document.getScriptGraphicObjectByName("Image2")).Angle);
			// Arguments from index 5 on go to getScreenTagValue unchanged, and each result is
			// printed under the argument's own text.
			for (int i = 5; i < args.Length; i++)
			{
				Print(args[i], screen.getScreenTagValue(args[i]));
			}

			screen.Dispose();
			return 0;
		}

		private static void Print(string name, object value)
		{
			// Invariant formatting prints 0.5 as "0.5" on every machine, and a null value prints
			// as an empty string after the colon.
			Console.WriteLine(name + ": " + Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
