/*
 * Applies level-based visuals when a character's level changes. It sets the light's intensity,
 * range and color and tints the particle material. For the local player's character, it also
 * updates MainUI's rank particle tint, medal texture and level label. Each level's settings come
 * from GameManager.levelEffectConfig. onInz routes initial setup through onLevelUp, and
 * m_lastLevel stops repeated work for an unchanged level.
 */
using UnityEngine;

public class CharacterLevelEffect : MonoBehaviour
{
    public Light m_levelEffectLight;
    public CharacterHUD m_hud;
    public ParticleSystem m_particle;
    public Renderer m_particleRenderer;

    /// <summary>
    /// Starting at -1 lets the first onLevelUp call apply whatever level it receives.
    /// </summary>
    public int m_lastLevel = -1;

    public void onInz(int _level)
    {
        onLevelUp(_level);
    }

    public void onLevelUp(int _level)
    {
        if (m_lastLevel != _level)
        {
            // Levels up to the configured effect count pass. m_lastLevel is still updated when
            // this test fails, so an unconfigured level is not retried.
            if (GameManager.levelEffectConfig.m_levelEffects.Length >= _level)
            {
                LevelEffect levelEffect = GameManager.levelEffectConfig.GetLevelEffect(_level);

                if (m_levelEffectLight != null)
                {
                    m_levelEffectLight.intensity = levelEffect.m_lightintensity;
                    m_levelEffectLight.range = levelEffect.m_lightRange;
                    levelEffect.m_lightColor.a = 0.6f;
                    m_levelEffectLight.color = levelEffect.m_lightColor;
                }

                // The particles use the level color at alpha 0.15, and the rank particle below
                // uses 0.1. Accessing material gives the renderer its own material instance.
                Color tempColor = levelEffect.m_lightColor;
                tempColor.a = 0.15f;
                if (m_particleRenderer)
                {
                    m_particleRenderer.material.SetColor("_TintColor", tempColor);
                }

                if (MainUI.Instance != null && MainUI.Instance.RankParticle != null && MainUI.Instance.playerManager != null && MainUI.Instance.playerManager.character.gameObject.GetInstanceID() == gameObject.GetInstanceID())
                {
                    tempColor.a = 0.1f;
                    MainUI.Instance.RankParticleRenderer.material.SetColor("_TintColor", tempColor);
                }

                // The medal and level label reflect the local player's character alone, matched by
                // instance ID.
                if (MainUI.Instance != null && MainUI.Instance.playerManager != null && MainUI.Instance.playerManager.character.gameObject.GetInstanceID() == gameObject.GetInstanceID())
                {
                    if (MainUI.Instance != null && MainUI.Instance.m_medal != null)
                    {
                        MainUI.Instance.m_medal.mainTexture = levelEffect.m_medal;
                    }
                    if (MainUI.Instance != null && MainUI.Instance.m_level != null)
                    {
                        MainUI.Instance.m_level.text = _level.ToString();
                    }
                }
            }
            m_lastLevel = _level;
        }
    }

    public void onKillOne(CharacterStatus _status)
    {
    }
}
