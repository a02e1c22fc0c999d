/*
 * Passes an animation's finish index on to whoever set OnFinish, and lets the animation's object
 * destroy itself.
 */
using UnityEngine;

public class AnimationReturn : MonoBehaviour
{
    public delegate void Finish(int index);

    public Finish OnFinish = null;

    public void Finished(int index)
    {
        if (OnFinish != null)
        {
            OnFinish(index);
        }
    }

    void Delete()
    {
        Destroy(gameObject);
    }
}
