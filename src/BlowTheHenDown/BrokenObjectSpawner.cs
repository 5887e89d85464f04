/*
 * Replaces an intact object with a prefab of physics pieces. Substitute spawns the broken copy as
 * a child, pushes each piece outward from a point just above the pivot, and then either hides the
 * intact mesh and collider while HidePieces shrinks and removes the pieces, or destroys the object
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlowTheHenDown
{
    [RequireComponent(typeof(MeshRenderer))]
    public class BrokenObjectSpawner : MonoBehaviour
    {
        const float HIDE_DELAY = 2f;
        const float HIDE_ANIMATION_DURATION = 1f;

        public bool randomizeRotation;
        public Transform breakPrefab;
        public bool autoHidePieces = true;

        public float verticalOffset = 0.1f;
        public float explosionForce = 5f;

        private Transform transform;

        List<Transform> pieces = new List<Transform>();

        private void Awake()
        {
            transform = GetComponent<Transform>();

            if (randomizeRotation)
            {
                // The random yaw is applied about the parent's up axis on top of the existing
                // rotation; integer Range gives 0 to 359 degrees.
                transform.localRotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * transform.localRotation;
            }
        }

        public void Substitute()
        {
            Transform spawn = Instantiate(breakPrefab);
            spawn.position = transform.position;
            spawn.rotation = transform.rotation;
            spawn.localScale = transform.localScale;
            // Pose and scale are copied first; assigning parent keeps the world pose, so the
            // pieces line up with the intact mesh.
            spawn.parent = transform;

            for (int i = 0; i < spawn.childCount; i++)
            {
                Transform piece = spawn.GetChild(i);
                // Example: with offset 0.1, a piece at (1, 0, 0) relative to the pivot gets
                // direction (1, -0.1, 0), normalized to about (0.995, -0.0995, 0) and scaled by
                // explosionForce. Every child needs a Rigidbody.
                Vector3 explosion = transform.position + Vector3.up * verticalOffset;
                Vector3 dir = piece.position - explosion;
                piece.GetComponent<Rigidbody>().AddForce(dir.normalized * explosionForce, ForceMode.Impulse);
                pieces.Add(piece);
            }

            if (autoHidePieces)
            {
                // The object is hidden rather than destroyed because the coroutine runs on this
                // component, and it would stop if the object were destroyed; this also needs a
                // Collider here.
                GetComponent<Collider>().enabled = false;
                GetComponent<MeshRenderer>().enabled = false;
                StartCoroutine(HidePieces(pieces, HIDE_DELAY));
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Waits, records each piece's scale, shrinks all pieces to zero along a smoothstep curve,
        /// then destroys them and this object.
        /// </summary>
        System.Collections.IEnumerator HidePieces(List<Transform> pieces, float delay = 2f)
        {
            yield return new WaitForSeconds(delay);
            float alpha = 0;

            List<Vector3> startScale = new List<Vector3>();

            for (int i = 0; i < pieces.Count; i++)
            {
                startScale.Add(pieces[i].localScale);
            }

            while (alpha < 1)
            {
                // At 60 fps each frame adds about 0.0167 with the 1 s duration, so the shrink
                // takes about 60 frames; Clamp01 makes the last step land on exactly 1, so the
                // pieces reach zero scale.
                alpha += Time.deltaTime / HIDE_ANIMATION_DURATION;
                alpha = Mathf.Clamp01(alpha);
                float smoothAlpha = Mathf.SmoothStep(0, 1, alpha);

                for (int i = 0; i < pieces.Count; i++)
                {
                    pieces[i].localScale = startScale[i] * (1f - smoothAlpha);
                }

                yield return null;
            }

            for (int i = pieces.Count - 1; i >= 0; i--)
            {
                Destroy(pieces[i].gameObject);
            }

            Destroy(gameObject);
        }
    }
}
