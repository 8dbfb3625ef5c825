// ダイアログの文言
public class StringTable
{
	public const string restartGame = "Restart";
	public const string restartGameConfirmation = "Restart this game from the beginning?";
	public const string quitGame = "Quit";
	public const string quitToMenuConfirmation = "Quit this game and return to the menu?";
	public const string resignGame = "Resign";
	public const string exitApplication = "Exit";
	public const string exitApplicationConfirmation = "Exit the application?";
	public const string disconnected = "Disconnected";
	public const string disconnectMessage = "The connection to the other player was lost.";
	public const string ok = "OK";
	public const string cancel = "Cancel";
	public const string yesQuit = "Yes, quit";
	public const string yesExit = "Yes, exit";
}
