/// <summary>
/// Helpers shared by the scripts.
/// </summary>
public static class PublicMethod
{
	public static string StringBuild(params object[] args)
	{
		return string.Concat(args);
	}
}
