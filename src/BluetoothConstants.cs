/// <summary>
/// Defines single-character codes for a text message format: separator characters, letters naming
/// race control events, opponent updates and connection states, and tags for opponent name and car.
/// </summary>
public class BluetoothConstants
{
	/// <summary>
	/// All fields are static but neither const nor readonly, so any code can reassign them at
	/// runtime.
	/// </summary>
	public static char SEPERATOR_UNDERSCORE = '_';
	public static char SEPERATOR_COLON = ':';
	public static char SEPERATOR_COMMA = ',';
	public static char SEPERATOR_SLASH = '/';
	public static char SEPERATOR_HIPHEN = '-';

	/// <summary>
	/// The eleven response-type letters are all different.
	/// </summary>
	public static char RESPONSE_TYPE_START_RACE = 'S';
	public static char RESPONSE_TYPE_STOP_RACE = 'O';
	public static char RESPONSE_TYPE_PAUSE_RACE = 'P';
	public static char RESPONSE_TYPE_RESTART_RACE = 'J';
	public static char RESPONSE_TYPE_RESUME_RACE = 'R';
	public static char RESPONSE_TYPE_OPPONENT_DATA = 'D';
	public static char RESPONSE_TYPE_OPPONENT_INFO = 'T';
	public static char RESPONSE_TYPE_HOST_READY = 'A';
	public static char RESPONSE_TYPE_REJECT_CONNECTION = 'X';
	public static char RESPONSE_TYPE_RACE_COMPLETE = 'V';
	public static char RESPONSE_TYPE_RACE_READY = 'Z';

	public static char OPPONENT_NAME = 'N';
	public static char OPPONENT_CAR = 'C';
}
