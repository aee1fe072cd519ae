/*
 * Plain holder for a level number, its experience value and a bonus string.
 */
using UnityEngine;

public class UserLevel {

	public int level{ set; get; }
	public int experiense{ set; get; }
	public string level_bonus{ set;get; }
}
