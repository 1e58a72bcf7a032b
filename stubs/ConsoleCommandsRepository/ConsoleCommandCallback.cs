// Stand-in for the in-game console's command handler type.

public delegate string ConsoleCommandCallback(params string[] args);
