/*
 * Activates a random inactive tentacle arm after each random wait drawn between SpawntimeMin and
 * SpawnTimeMax seconds.
 */
using System.Linq;
using UnityEngine;

public class TentacleSpawnerManager : MonoBehaviour
{
    public Tentaclearm[] TentacleArms;

    public float SpawntimeMin;
    public float SpawnTimeMax;

    private float _nextSpawnTime;
    private float _spawntimeElapsed = 0;

    private void SetNextSpawntime()
    {
        _nextSpawnTime = Random.Range(SpawntimeMin, SpawnTimeMax);
    }

    private void Start()
    {
        SetNextSpawntime();
    }

    private void SpawnTentacle()
    {
        // With every arm already active the spawn is skipped, but Update still draws the next
        // wait.
        var inactiveTentacles = TentacleArms.Where(x => x.isActiveAndEnabled == false).ToList();

        if (inactiveTentacles.Count == 0) return;

        int index = Random.Range(0, inactiveTentacles.Count);
        inactiveTentacles[index].gameObject.SetActive(true);
    }

    private void Update()
    {
        _spawntimeElapsed += Time.deltaTime;
        if (_spawntimeElapsed >= _nextSpawnTime)
        {
            // Resetting to zero drops any overshoot past the drawn wait.
            _spawntimeElapsed = 0;
            SpawnTentacle();
            SetNextSpawntime();
        }
    }
}
