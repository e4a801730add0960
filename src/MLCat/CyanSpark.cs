using RWCustom;
using UnityEngine;

namespace MLCat
{
    /// <summary>
    /// A burst of cyan sparks flying out from pos, their number and speed scaled by size. It adds
    /// them to its room on its first update and then destroys itself.
    /// </summary>
    public class CyanSpark : UpdatableAndDeletable
    {
        public Vector2 pos;
        public float size;

        public CyanSpark(Vector2 pos, float size)
        {
            this.pos = pos;
            this.size = size;
        }
        public override void Update(bool eu)
        {
            base.Update(eu);
            for (int i = 0; i < (int)(10f * size); i++)
            {
                room.AddObject(new Spark(pos, Custom.RNV() * Mathf.Lerp(4f, 14f, Random.value) * size, new Color(0f, 1f, 1f), null, 8, 14));
            }
            Destroy();
        }
    }
}
