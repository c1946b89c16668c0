using System.Collections.Generic;

/// <summary>
/// This class handles scene playing the intro movie.
/// </summary>
public class IntroView : View 
{
	#region Constants
    private const bool SHOW_SKIP_BUTTON_AT_START = true;
    private const bool USE_SKIP_BUTTON = true;
	private const string BACK_ACTION_TRIGGER = "GO_TO_MAIN_MENU";
	private const string MOVIE_NAME = "Intro";
	private const NativeMoviePlayer.eScaleType SCALE_TYPE = NativeMoviePlayer.eScaleType.FIT_HEIGHT;
	private const string MAIN_MENU_MUSIC = "Music_MM_Music";
	#endregion  Constants

	#region Main methods
	/// <summary>
	/// Called when the view has been loaded by ViewManager and associated with given context.
	/// This method is called after onViewInitialized(View, dictionary<string, object>).
	/// If needed, parent should replace parameters dictionary's entries with its own context if required.
	/// </summary>
	/// <param name="parameters">Parameters that can be used  to initialize this view. Must not be null.</param>
	public override void OnViewLoaded( Dictionary< string, object> parameters )
	{
		//Play the intro movie
		NativeMoviePlayer.AudioFileType = NativeMoviePlayer.eAudioFileType.MP3;
		// Passes the back trigger so leaving the movie goes to the main menu, fits to screen
		// height, and shows the skip button from the start.
		NativeMoviePlayer.Play(MOVIE_NAME, true, true, BACK_ACTION_TRIGGER, SCALE_TYPE,0,0, SHOW_SKIP_BUTTON_AT_START);

		// Play intro VO.
		VOController.Instance.PlayVO(VOData.INTRO_VO);

		// Start the intro music.
		AudioManager.Instance.PlayUIMusic(MAIN_MENU_MUSIC);
	}	
	#endregion Main methods
}
