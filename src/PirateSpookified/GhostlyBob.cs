/*
 * Makes an object float up and down around its local start position. Each instance gets its own
 * random baseline height, phase and speed, so copies don't move in step.
 */
using UnityEngine;

namespace PirateSpookified;

public sealed class GhostlyBob : MonoBehaviour
{
    [Header("Bobbing")]
    [Min(0f)] public float height = 0.25f;
    [Min(0f)] public float speed = 1.2f;

    [Header("Randomization")]
    [Min(0f)] public float randomHeightOffset = 0.15f;
    [Min(0f)] public float randomSpeedVariation = 0.2f;

    private Vector3 startLocalPosition;
    private float phaseOffset;
    private float actualSpeed;

    private void Awake()
    {
        startLocalPosition = transform.localPosition;

        // Random vertical starting offset, then animate from that value
        startLocalPosition.y += Random.Range(-randomHeightOffset, randomHeightOffset);

        phaseOffset = Random.Range(0f, Mathf.PI * 2f);

        // Speed is scaled by a random factor between 1 minus the variation (floored at zero) and 1
        // plus the variation; with the defaults, 1.2 times 0.8 to 1.2 gives 0.96 to 1.44.
        actualSpeed = speed * Random.Range(
            Mathf.Max(0f, 1f - randomSpeedVariation),
            1f + randomSpeedVariation);
    }

    private void Update()
    {
        var pos = startLocalPosition;
        // The sine keeps the y position within plus or minus height of the randomized baseline.
        pos.y += Mathf.Sin(Time.time * actualSpeed + phaseOffset) * height;
        transform.localPosition = pos;
    }
}
