/// <summary>
/// Six named skiing modes, numbered from 0 in the order declared.
/// </summary>
public enum SkiMode
{
	skiToPlayer, existWithObject, existWithoutObject, skiOffRight, skiThroughLevel, eatenByYeti
}
