/*
 * Static AIInfo shared by all fighters; when it is set, RoleFeature builds each new AI from it.
 */
using UnityEngine;

public class AIManager : MonoBehaviour {

	public static AIInfo survivedAI;//存活时间最久的AI
}
