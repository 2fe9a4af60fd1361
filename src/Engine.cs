/*
 * Repairable whose health drains at damageSpeed per second, regains repairValue per repair capped
 * at maxHp, and emits more particles as it loses health.
 */
using UnityEngine;

public class Engine : RepairableEntityBase
{
    public float damageSpeed;
    public float repairValue;
    public ParticleSystem particles;
    public float maxParticles;
    public float timeOffset = 0.3f;

    public override void Repair()
    {
        base.Repair();
        currentHp = Mathf.Min(currentHp + repairValue, maxHp);
    }
    // Start is called before the first frame update
    void Start()
    {
        currentHp = maxHp;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentHp >= 0)
        {
            currentHp -= Time.deltaTime *damageSpeed;
        }
        else
        {
            currentHp = 0;
        }
        // Damage is 1 - currentHp / maxHp; from timeOffset upward the rate is damage times
        // maxParticles, so hp 50 of 100 with maxParticles 20 gives 10, otherwise a trickle of 0.1.
        if (1 - currentHp / maxHp >= timeOffset)
        {
            var em = particles.emission;
            em.rateOverTime = (1 - currentHp / maxHp) * maxParticles;

        }
        else
        {
            var em = particles.emission;
            em.rateOverTime = 0.1f;
        }
    }
}
