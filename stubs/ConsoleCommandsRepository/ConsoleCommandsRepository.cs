// Stand-in for the in-game console's command repository: keeps the registered commands and runs a typed command line.
using System;
using System.Collections.Generic;

public class ConsoleCommandsRepository
{
	static ConsoleCommandsRepository _instance;

	readonly Dictionary<string, ConsoleCommandCallback> _commands = new Dictionary<string, ConsoleCommandCallback>(StringComparer.OrdinalIgnoreCase);

	public static ConsoleCommandsRepository Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ConsoleCommandsRepository();
			}
			return _instance;
		}
	}

	public void RegisterCommand(string command, ConsoleCommandCallback callback)
	{
		_commands[command] = callback;
	}

	public bool HasCommand(string command)
	{
		return _commands.ContainsKey(command);
	}

	public string ExecuteCommand(string commandLine)
	{
		string[] words = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return string.Empty;
		}
		if (!HasCommand(words[0]))
		{
			return "Unknown command: " + words[0];
		}
		string[] args = new string[words.Length - 1];
		Array.Copy(words, 1, args, 0, args.Length);
		return _commands[words[0]](args);
	}
}
