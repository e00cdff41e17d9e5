/*
 * One entry of PathType.directions, in step with the track item at the same index of its path:
 * the direction the train travels there and whether the train has crossed that item yet.
 */
public class PathDirection
{
	public Direction direction;

	public bool isCrossed;
}
