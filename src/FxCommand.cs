/*
 * The parameters of an animation event's text, written "NAME=value" (or "NAME:value"), separated by
 * spaces or semicolons, e.g. "MAIN=1.5 SIDE=left". A missing parameter has an empty Value.
 */
using System;
using System.Collections.Generic;

public class FxCommand
{
	public class Param
	{
		public string Name;
		public string Value = string.Empty;
	}

	readonly Dictionary<string, Param> m_params = new Dictionary<string, Param>(StringComparer.OrdinalIgnoreCase);

	public FxCommand(string command)
	{
		foreach (string token in (command ?? string.Empty).Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] pair = token.Split(new[] { '=', ':' }, 2);
			m_params[pair[0]] = new Param { Name = pair[0], Value = pair.Length > 1 ? pair[1] : string.Empty };
		}
	}

	public Param GetParam(string name)
	{
		Param param;
		return m_params.TryGetValue(name, out param) ? param : new Param { Name = name };
	}
}
