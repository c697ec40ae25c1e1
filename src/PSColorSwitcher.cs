/*
 * Plays a particle burst whose material and emission rate follow the TetrisGenerator's current
 * combo level.
 */
using System.Collections.Generic;

using UnityEngine;

public class PSColorSwitcher : MonoBehaviour
{
    ParticleSystem ps;
    TetrisGenerator generator;

    public List<Material> materials;
    // Use this for initialization
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        generator = FindObjectOfType<TetrisGenerator>();
    }

    public void Play()
    {
        int level = generator.GetCurrentComboLevel();
        // Levels beyond the list reuse the last material. The rate grows linearly, so level 2
        // gives 2400.
        ps.GetComponent<Renderer>().material = materials[Mathf.Clamp(level, 0, materials.Count - 1)];
        var em = ps.emission;
        em.rate = 800 * (level + 1);
        ps.Play();
    }
}
