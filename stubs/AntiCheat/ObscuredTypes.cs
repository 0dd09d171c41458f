// Stand-in for Anti-Cheat Toolkit's obscured types: the value is kept XOR-ed with a random key.
using System;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int key, hidden;

		public static implicit operator ObscuredInt(int value)
		{
			int key = Random.Shared.Next();
			return new ObscuredInt { key = key, hidden = value ^ key };
		}

		public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }
		public override string ToString() { return ((int)this).ToString(); }
	}

	public struct ObscuredBool
	{
		ObscuredInt hidden;

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { hidden = value ? 1 : 0 }; }
		public static implicit operator bool(ObscuredBool value) { return value.hidden != 0; }
		public override string ToString() { return ((bool)this).ToString(); }
	}

	public struct ObscuredString
	{
		char[] hidden;
		char key;

		public static implicit operator ObscuredString(string value)
		{
			char key = (char)Random.Shared.Next(1, char.MaxValue);
			return new ObscuredString { key = key, hidden = value?.Select(c => (char)(c ^ key)).ToArray() };
		}

		public static implicit operator string(ObscuredString value) { return value.hidden == null ? null : new string(value.hidden.Select(c => (char)(c ^ value.key)).ToArray()); }
		public override string ToString() { return this; }
	}
}
