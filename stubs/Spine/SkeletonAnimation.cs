// Stand-in for the Spine runtime for Unity (Spine.Unity.SkeletonAnimation): keeps the animation settings, draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        public string _animationName;

        /// <summary>
        /// Setting a name starts that animation (here it is only kept).
        /// </summary>
        public string AnimationName
        {
            get { return _animationName; }
            set { _animationName = value; }
        }
    }
}
