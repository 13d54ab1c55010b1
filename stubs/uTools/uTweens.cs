// Stand-in for the uTools tween package: the position and value tweens that MenuVisible drives,
// written from its calls. Each runs from `from` to `to` over `duration` seconds after `delay`,
// advanced every frame; ReStart plays it again from the start.
using UnityEngine;

namespace uTools
{
    public abstract class uTweener : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;

        private float elapsed;

        protected abstract void Apply(float factor);

        public void ReStart()
        {
            elapsed = 0f;
            enabled = true;
            Apply(0f);
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp((elapsed - delay) / duration, 0f, 1f) : 1f;
            Apply(elapsed < delay ? 0f : t);
            if (t >= 1f)
            {
                enabled = false;
            }
        }
    }

    public class uTweenPosition : uTweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Apply(float factor)
        {
            transform.localPosition = Vector3.Lerp(from, to, factor);
        }
    }

    public class uTweenValue : uTweener
    {
        public float from;
        public float to = 1f;
        public float value;

        protected override void Apply(float factor)
        {
            value = Mathf.Lerp(from, to, factor);
        }
    }
}
