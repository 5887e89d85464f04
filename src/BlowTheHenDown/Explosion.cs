/*
 * When spawned, kills each pickable chicken within 2.5 units through FlocManager, then fades its
 * light along a smoothstep curve over lightDecayTime and destroys itself after explosionDuration.
 */
using UnityEngine;

namespace BlowTheHenDown
{
    public class Explosion : MonoBehaviour
    {
        private const float EXPLOSION_AREA = 2.5f;

        [Header("Parameters")]
        public float explosionDuration = 2;
        public float lightDecayTime = 2;

        public Light light;
        float timer;
        float startLightIntensity;

        private void Awake()
        {
            startLightIntensity = light.intensity;
            // FlocManager.instance must exist when this is instantiated.
            FlocManager.instance.AreaKill(transform.position, EXPLOSION_AREA);
        }

        private void Update()
        {
            timer += Time.deltaTime;

            float alpha = Mathf.Clamp01(timer / lightDecayTime);
            light.intensity = startLightIntensity * Mathf.SmoothStep(1, 0, alpha);

            if (timer > explosionDuration)
            {
                Destroy(gameObject);
            }
        }
    }
}
