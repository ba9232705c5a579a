/*
 * Each frame pulls every live particle of the attached particle system toward AttractToPoint. It
 * reads the particles into a reused buffer, changes their velocities and writes them back, and
 * destroys the GameObject once the system has no particles left.
 */
using UnityEngine;

public class ParticlesAttractToPoint : MonoBehaviour
{
    private ParticleSystem m_System;
	private ParticleSystem.Particle[] m_Particles;

    public Vector3 AttractToPoint;

    void Start()
    {
        m_System = GetComponent<ParticleSystem>();  
    }

    void Update()
    {
        if (m_System == null)
        {
            m_System = GetComponent<ParticleSystem>();
        }
        // The buffer only grows, and it grows to maxParticles so that GetParticles can return
        // every live particle.
        if (m_Particles == null || m_Particles.Length < m_System.main.maxParticles)
            m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];

        int numParticlesAlive = m_System.GetParticles(m_Particles);
        for (int i = 0; i < numParticlesAlive; i++)
        {
            // Adds a tenth of the offset each frame, so a particle 10 units away gains 1 unit of
            // velocity per frame.
            m_Particles[i].velocity += (AttractToPoint -m_Particles[i].position)/10;
        }
        m_System.SetParticles(m_Particles, numParticlesAlive);

        if (!m_System.IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
