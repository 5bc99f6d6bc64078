/*
 * Declares a single read-only float, time, for implementing types to supply.
 */
using UnityEngine;

public interface ITimable {

	float time { get; }
}
