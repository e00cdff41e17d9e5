/*
 * One train's claim on a track changer, kept in ConnectingTrack's subscription list: the train's
 * track item, whether it needs the switch thrown, and the checkpoint item it subscribed through.
 */
public class TrackSubscription
{
	public TrackItem train;

	public bool switched;

	public TrackItem checkPoint;

	public TrackSubscription(TrackItem train, bool switched, TrackItem checkPoint)
	{
		this.train = train;
		this.switched = switched;
		this.checkPoint = checkPoint;
	}
}
