// Stand-in for the game program (not rebuilt): the status of an upload to the game's servers.
public class SPUploadStatus
{
	public enum StatusType
	{
	}
}
