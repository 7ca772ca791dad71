// Stand-in of the HMI runtime (SmartView): its kernel side, a small in-memory tag table for the runtime's
// tag database, the screen tag events and the service-host client. Not the runtime itself.
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Kernel.AppClient
{
	// The runtime's mark of a screen's custom logic.
	public interface IDocumentLogic
	{
	}

	public delegate void ScreenTagChangingHandler(string screenTag);

	public delegate void ScreenTagChangedHandler(string screenTag);

	public static class RunServiceClientHelper
	{
		public static void RunServiceClient(string name)
		{
			Console.WriteLine("Service host client run: " + name);
		}
	}
}

namespace Kernel.Logic
{
	public interface ILogicalUnit
	{
	}
}

namespace Kernel.Tag
{
	public interface ITagProperty
	{
	}

	internal class TagProperty : ITagProperty
	{
		internal static readonly ConcurrentDictionary<string, TagProperty> Table = new ConcurrentDictionary<string, TagProperty>();

		internal object Value;

		internal static TagProperty Of(string tagName)
		{
			return Table.GetOrAdd(tagName, name => new TagProperty());
		}
	}

	public class ScriptTagWrapper
	{
		public static readonly ScriptTagWrapper Default = new ScriptTagWrapper("");

		public readonly string _Name;

		public ScriptTagWrapper(string name)
		{
			_Name = name;
		}

		public dynamic Value
		{
			get { return TagProperty.Of(_Name).Value; }
			set { TagProperty.Of(_Name).Value = value; }
		}

		public ScriptTagWrapper GetMember(string member)
		{
			return new ScriptTagWrapper(_Name + member);
		}

		// A tag of the stand-in has one property, its value, whatever the index.
		public ITagProperty GetSubscribedProperty(int index)
		{
			return TagProperty.Of(_Name);
		}
	}

	public static class ScreenTagItem
	{
		public static object NormalizeRuntimeCall(string runtimePath)
		{
			TagProperty tag = TagProperty.Table.Where(item => item.Key.Split('/').Last() == runtimePath).Select(item => item.Value).FirstOrDefault();
			return tag == null ? null : tag.Value;
		}
	}
}
