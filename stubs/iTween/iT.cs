// Stand-in for iTween's iT helper (global namespace): the iTween hash key names as constants.
// Written from the game's calls, not from the original library.
public static class iT
{
	public static class MoveTo
	{
		public const string position = "position";
		public const string easetype = "easetype";
		public const string time = "time";
		public const string speed = "speed";
		public const string space = "space";
		public const string oncomplete = "oncomplete";
		public const string oncompleteparams = "oncompleteparams";
		public const string oncompletetarget = "oncompletetarget";
	}

	public static class RotateTo
	{
		public const string rotation = "rotation";
		public const string easetype = "easetype";
		public const string time = "time";
	}
}
