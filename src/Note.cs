/*
 * Serializable song note holding its string index, start beat and length.
 */
using System;

[Serializable]
public class Note
{
	public int StringIndex;

	public float Time;

	public float Length;
}
