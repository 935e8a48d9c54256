// Stand-in for the root-motion computer the horse and wolf controllers use: it reads what the
// Animation is playing and gives the frame's root movement, from each clip's averageSpeed, with
// higher layers taking their weight before lower ones.
using System.Linq;
using UnityEngine;

public enum RootMotionComputationMode { XZTranslation, ZTranslation, XZTranslationYRotation }

public class RootMotionComputer : MonoBehaviour
{
    public bool applyMotion = true;
    public bool isManagedExternally;
    public RootMotionComputationMode computationMode;
    public Vector3 deltaPosition;

    Animation anim;

    public void Initialize() => anim = GetComponent<Animation>();

    public void ComputeRootMotion()
    {
        Vector3 motion = Vector3.zero;
        float remaining = 1;
        foreach (var layer in anim.Playing.GroupBy(s => s.layer).OrderByDescending(g => g.Key))
        {
            float total = layer.Sum(s => s.weight);
            if (total <= 0 || remaining <= 0) continue;
            float share = Mathf.Min(remaining, total);
            foreach (AnimationState s in layer) motion += s.clip.averageSpeed * s.speed * (s.weight / total * share);
            remaining -= share;
        }
        motion *= Time.deltaTime;
        deltaPosition = computationMode == RootMotionComputationMode.ZTranslation ? new Vector3(0, 0, motion.z) : new Vector3(motion.x, 0, motion.z);
        if (applyMotion) transform.Translate(deltaPosition);
    }
}
