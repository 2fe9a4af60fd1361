/*
 * Loses health at damageSpeed per second, gets repairValue back per repair up to maxHp, and raises
 * particle emission as health falls.
 */
using UnityEngine;

public class Oxygenrecycler : RepairableEntityBase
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
        // Draining stops once health is negative, and the next frame sets it to 0, so health
        // settles at zero.
        if (currentHp >= 0)
        {
            currentHp -= Time.deltaTime * damageSpeed;
        }
        else
        {
            currentHp = 0;
        }
        // At 40% health damage is 0.6, and with maxParticles 20 the rate becomes 12; below
        // timeOffset it idles at 0.1.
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
