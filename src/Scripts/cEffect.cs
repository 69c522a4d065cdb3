/*
 * Plays every child particle system of an effect, stretching each shape's x scale to the
 * stackable's size, and after m_fEffectDespawnTime seconds asks the owning stackable to despawn
 * it. Awake disables the component so that Update only ticks between Play and Stop. With a despawn
 * time of zero or less the component stays disabled and the effect never despawns itself.
 */
using UnityEngine;

public class cEffect : MonoBehaviour {

    public GameEnums.eEffectType m_Type;

    public float m_fEffectDespawnTime = 5f;

    private ParticleSystem[]        m_ParticleSystems;

    private int                     m_nParticleSystemLength;

    private float                   m_fEffectDespawnTimer;

    private cStackable              m_Stackable;

    public void Awake() {
        // Cached once here, so particle systems added to the hierarchy later are not seen.
        m_ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        m_nParticleSystemLength = m_ParticleSystems.Length;
        this.enabled = false;
    }

    public void Play(cStackable stackable) {
        m_Stackable = stackable;
        m_fEffectDespawnTimer = 0f;
        for (int i = 0; i < m_nParticleSystemLength; i++) {
            Vector3 effectsScale;
            // ShapeModule is a struct that writes through to its particle system, so assigning
            // scale back on it is what applies the change.
            ParticleSystem.ShapeModule shapeModule = m_ParticleSystems[i].shape;
            effectsScale = shapeModule.scale;
            effectsScale.x = stackable.m_fSize;
            shapeModule.scale = effectsScale;
            m_ParticleSystems[i].Play();
        }

        if(m_fEffectDespawnTime > 0f) {
            this.enabled = true;
        }
    }

    private void Update() {
        m_fEffectDespawnTimer += Time.deltaTime;
        // Calls DespawnEffect again on every frame past the time limit until the component is
        // disabled, for example by Stop.
        if (m_fEffectDespawnTimer >= m_fEffectDespawnTime) {
            m_Stackable.DespawnEffect(m_Type);
        }
    }

    public void Stop() {
        for (int i = 0; i < m_nParticleSystemLength; i++) {
            m_ParticleSystems[i].Stop();
        }
        this.enabled = false;
    }

    /// <summary>
    /// Stays true while any child system still has live particles, which can outlast Stop until the
    /// last particles fade.
    /// </summary>
    public bool IsAlive() {
        for(int i = 0; i < m_nParticleSystemLength; i++) {
            if (m_ParticleSystems[i].IsAlive() == true)
                return true;
        }

        return false;
    }
}
