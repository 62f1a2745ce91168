/*
 * Option sets for fade timing and the axes that random movement uses.
 */
using UnityEngine;

public enum FadeInOutStatus
{
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision,
};

public enum RandomMoveCoordinates
{
	None,
	XY,
	XZ,
	YZ,
	XYZ,
}
