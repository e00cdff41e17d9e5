/// <summary>
/// String constants naming the two outcomes of a post: failed or succeeded.
/// </summary>
public class InstagramEvents
{
    public const string POST_FAILED = "post_failed";
    public const string POST_SUCCEEDED = "post_succeeded";
}
