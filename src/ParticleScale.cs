/*
 * Scales a particle effect. Awake records each particle system's start size, plus its renderer's
 * length and velocity scales where a renderer exists, in one flat list. Start sets a uniform local
 * scale and multiplies the recorded values by its magnitude.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleScale : MonoBehaviour
{
    private ParticleSystem[] m_particles;
    public float ScaleSize = 1;
    private List<float> initialSizes = new List<float>();

    void Awake()
    {
        m_particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in m_particles)
        {
            initialSizes.Add(particle.startSize);
            ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                initialSizes.Add(renderer.lengthScale);
                initialSizes.Add(renderer.velocityScale);
            }
        }
    }

    void Start()
    {
        gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
        // Reads the list in the order Awake wrote it, so the particle systems and their renderers
        // must not change between Awake and Start.
        int index = 0;
        m_particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in m_particles)
        {
            // The magnitude of a uniform scale s is s times the square root of 3, e.g. ScaleSize 1
            // multiplies sizes by about 1.73 and ScaleSize 2 by about 3.46.
            particle.startSize = initialSizes[index++] * gameObject.transform.localScale.magnitude;
            ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale = initialSizes[index++] * gameObject.transform.localScale.magnitude;
                renderer.velocityScale = initialSizes[index++] * gameObject.transform.localScale.magnitude;
            }
        }
    }
}
