/*
 * Runs the match clock: every RoundTime seconds each repairable found at Awake is asked for a new
 * random repair bubble, and every TravelUpdateTime seconds distance grows with engine health.
 * Reaching MaxDistanceToTravel or o2Entity health reaching zero reloads scene 0, while the three
 * images show progress, engine health and oxygen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DamageDealerManager : MonoBehaviour
{
    public float RoundTime;
    public float TravelUpdateTime;
    public float MaxDistanceToTravel;

    public List<CharacterMovement> characters ;

    private float _roundElapsed = 0;
    private float _travelUpdateElapsed = 0;
    private float _distanceTravelled = 0;

    public Image engineHpUi;
    public Image engineO2Ui;

    public RepairableEntityBase EngineEntity;
    public RepairableEntityBase o2Entity;

    public Image progressBar;

    private List<RepairableEntityBase> _repairableEntities = new List<RepairableEntityBase>();

    private void StartNewRound()
    {
        foreach (var entity in _repairableEntities)
        {
            entity.AddRepairCondition(entity.GetNextNeededTool());
        }
    }

    private void Awake()
    {
        // FindObjectsOfType returns only active objects, so entities inactive now never get round
        // requests from here.
        _repairableEntities = FindObjectsOfType<RepairableEntityBase>().ToList();
    }

    private void Start()
    {
     
    }

    private void Update()
    {
     
       
        _roundElapsed += Time.deltaTime;

        if (_roundElapsed >= RoundTime)
        {
            // Subtracting instead of zeroing keeps the overshoot, holding rounds to a fixed
            // cadence.
            _roundElapsed -= RoundTime;
            StartNewRound();
        }

        _travelUpdateElapsed += Time.deltaTime;
        if(_travelUpdateElapsed >= TravelUpdateTime)
        {
            _travelUpdateElapsed -= TravelUpdateTime;
            // With currentHp 80 and TravelUpdateTime 0.5, each tick adds 40.
            _distanceTravelled += EngineEntity.currentHp * TravelUpdateTime;
        }

        progressBar.fillAmount = _distanceTravelled / MaxDistanceToTravel;

        if (_distanceTravelled >= MaxDistanceToTravel)
        {
            print("wind");
            SceneManager.LoadScene(0);
        }
        if(o2Entity.currentHp <= 0)
        {
            print("loose");
            SceneManager.LoadScene(0);
        }
        engineHpUi.fillAmount = EngineEntity.currentHp / EngineEntity.maxHp;
        engineO2Ui.fillAmount = o2Entity.currentHp / o2Entity.maxHp;
    }
}
