/*
 * Declares four directions and three pipe shape kinds as enums.
 */
using UnityEngine;

public enum Direction {
	Up,
	Right,
	Down,
	Left
}

public enum PipeRoot {
	Straight,
	Curve,
	Triple
}
