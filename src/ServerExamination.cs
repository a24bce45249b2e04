/// <summary>
/// The game server. BaseURL is a setting: the host points it at its server.
/// </summary>
public static class ServerExamination
{
	public static string BaseURL = "http://127.0.0.1:8080/";
}
