// The host, the engine's part: it loads the game's scene, runs frames, and takes a player's clicks and keys as typed lines.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

static class Program
{
	const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	static void Main()
	{
		GameScene.Load();
		EngineLoop.Settle();
		string line;
		while (!EngineLoop.quitting && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line.Trim());
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null)
					e = e.InnerException;
				Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
			}
			if (!EngineLoop.quitting)
				EngineLoop.Settle();
		}
		if (!EngineLoop.quitting)
			Application.Quit();
	}

	// "key Escape", "wait 2.5", "Type.member.Method args" or "Type#N.member..." to print a value.
	static void Run(string line)
	{
		string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		if (words[0] == "key")
		{
			EngineLoop.PressKey(Enum.Parse<KeyCode>(words[1]));
			return;
		}
		if (words[0] == "wait")
		{
			EngineLoop.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		string[] path = words[0].Split('.');
		string[] typeName = path[0].Split('#');
		Type type = new[] { typeof(GameScene).Assembly, typeof(EngineLoop).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName[0]) ?? throw new ArgumentException("no type " + typeName[0]);
		object value = null;
		if (type.GetMember(path[1], Members & ~BindingFlags.Instance).Length == 0)
		{
			UnityEngine.Object[] live = UnityEngine.Object.FindObjectsOfType(type);
			int n = typeName.Length > 1 ? int.Parse(typeName[1]) : 1;
			value = n <= live.Length ? live[n - 1] : throw new ArgumentException("no live " + path[0]);
		}
		for (int i = 1; i < path.Length; i++)
		{
			Match m = Regex.Match(path[i], @"^(\w+)(?:\[(\d+)\])?$");
			string name = m.Groups[1].Value;
			Type t = value == null ? type : value.GetType();
			if (i == path.Length - 1 && t.GetMethods(Members).Any(x => x.Name == name))
			{
				Call(line, words, t, name, value);
				return;
			}
			MemberInfo member = t.GetMember(name, Members).FirstOrDefault() ?? throw new ArgumentException("no member " + name);
			value = member is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)member).GetValue(value);
			if (m.Groups[2].Success)
				value = ((IList)value)[int.Parse(m.Groups[2].Value)];
		}
		Console.WriteLine(line + " = " + Format(value));
	}

	static void Call(string line, string[] words, Type type, string name, object target)
	{
		string[] args = words.Skip(1).ToArray();
		MethodInfo method = type.GetMethods(Members).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= x.GetParameters().Length) ?? throw new ArgumentException("no " + name + " with " + args.Length + " arguments");
		object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		object result = method.Invoke(target, values);
		if (method.ReturnType != typeof(void))
			Console.WriteLine(line + " = " + Format(result));
	}

	static object Parse(string text, Type type)
	{
		if (type == typeof(Vector3))
		{
			float[] v = text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}
		if (type == typeof(ItemAsset))
			return GameController.instance.itemList.Item(int.Parse(text));
		if (type == typeof(ItemAsset[]))
			return text.Split(',').Select(id => GameController.instance.itemList.Item(int.Parse(id))).ToArray();
		return type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static string Format(object value)
	{
		if (value == null || value is UnityEngine.Object o && !o)
			return "null";
		if (value is IEnumerable list && !(value is string))
			return string.Join(", ", list.Cast<object>().Select(Format));
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
