/*
 * Drives one player's avatar: each frame Update reads Rewired input for playerID, pushes the body,
 * handles pick-up, spawn, repair, drop and charged throws, then keeps any held tool just below the
 * body. The trigger callbacks keep three in-range lists that the action handlers search, and the
 * one carried tool lives in _inventoryItem, which each handler reads and clears.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class CharacterMovement : MonoBehaviour
{
    public int playerID;
    public float MovementSpeed;

    /// <summary>
    /// Handlers take the first suitable entry, which is the one that entered the trigger earliest.
    /// </summary>
    public List<RepairableEntityBase> _repairablesInRange = new List<RepairableEntityBase>();
    public List<ToolBase> _toolsInRange = new List<ToolBase>();
    public List<ItemSpawnBox> _spawnBoxesInRange = new List<ItemSpawnBox>();

    public ToolBase _inventoryItem = null;

    public Collider2D TriggerCollider;

    private Rigidbody2D _rigidBody;
    private Player player;
    private Vector3 startPosition;

    public GameObject aimIndicator;

    public Vector2 aimVector;

    /// <summary>
    /// Charge is in seconds of holding throw and stops growing once it passes maxCharge.
    /// </summary>
    public float maxCharge = 2;
    public float charge = 0f;
    public float maxsize = 0.05f;
    private void PlayerInput()
    {
        MovementInput();
        MiscInput();
    }

    private void MiscInput()
    {
        // With empty hands Action picks up the first tool in range or else takes one from a spawn
        // box; when holding, it tries a repair if any repairable is in range, otherwise drops the
        // tool. If repairables are in range but none needs the held tool, the press does nothing.
        if (player.GetButtonDown("Action"))
        {
            if (_inventoryItem == null)
            {
                if (!TryPickupTool())
                    TrySpawnTool();
            }
            else
            {
               if (_repairablesInRange.Count > 0) TryRepair();
               else DropTool();
            }
        }
        if(player.GetButton("throw")&& _inventoryItem != null)
        {

            if (charge <= maxCharge)
                charge += Time.deltaTime;

            aimIndicator.SetActive(true);
            float vertical = player.GetAxis("Aim Vertical");
            float horizontal = player.GetAxis("Aim Horizontal");
            // Vector2.Angle is unsigned, 0 to 180, so rightward aim is negated to rotate
            // clockwise: aiming at (1, 0) gives 90, then -90, turning the indicator from up to
            // point right.
            float angle = Vector2.Angle(Vector2.up, new Vector2(horizontal, vertical));
            if (horizontal > 0)
                angle *= -1;
               

            aimIndicator.transform.eulerAngles = new Vector3(0, 0, angle);
            
        }
        else
        {
            aimIndicator.SetActive(false);
        }
        // Force is 1800 plus 1800 scaled by charge: with maxCharge 2 and charge 1 it is 1800 + 900
        // = 2700, and a full charge gives about 3600.
        if (player.GetButtonUp("throw")&& _inventoryItem != null)
        {
            
            transform.localScale = Vector3.one;
            aimIndicator.SetActive(false);
            float vertical = player.GetAxis("Aim Vertical");
            float horizontal = player.GetAxis("Aim Horizontal");
            float angle = Vector2.Angle(Vector2.up, new Vector2(horizontal, vertical));
            if (horizontal > 0)
                angle *= -1;
            _inventoryItem.throwMe(new Vector2(horizontal, vertical), 1800 + (1800*(charge/maxCharge)));
            charge = 0;
            _toolsInRange.Remove(_inventoryItem);
            _inventoryItem = null;

        }
    }

    private void MovementInput()
    {
        var distance = MovementSpeed * Time.deltaTime;

        var moveVector = new Vector2();
        moveVector.x = player.GetAxis("Move Horizontal");
        moveVector.y = player.GetAxis("Move Vertical");
       
        var colliderXoffset = TriggerCollider.offset.x;
        var colliderYoffset = TriggerCollider.offset.y;

        // Left puts the trigger at (-0.5, 0) and right at (0.5, 0); a dominant vertical input
        // overrides this with (0, 0.5) up or (0, -1.5) down, and with no input the previous offset
        // is kept.
        if (moveVector.x < 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            colliderXoffset = -0.5f;
            colliderYoffset = 0;
           
        }else if (moveVector.x > 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            colliderXoffset = 0.5f;
            colliderYoffset = 0;
        }

        if(moveVector.y > 0 && Mathf.Abs(moveVector.y) > Mathf.Abs(moveVector.x))
        {
            
            colliderYoffset = 0.5f;
            colliderXoffset = 0;
        }
        if (moveVector.y <0 && Mathf.Abs(moveVector.y) > Mathf.Abs(moveVector.x))
        {
            colliderYoffset = -1.5f;
            colliderXoffset = 0;
        }
        Debug.Log("xval: "+moveVector.x+", yval: "+moveVector.y);
        TriggerCollider.offset = new Vector2(colliderXoffset,colliderYoffset);
        GetComponent<Animator>().SetFloat("speed", moveVector.magnitude);

        // Normalising keeps diagonal input from pushing harder than straight input; a zero vector
        // stays zero, so idle adds no force.
        moveVector.Normalize();
        moveVector *= distance;
        
        _rigidBody.AddForce(moveVector);
    }

    private bool TryPickupTool()
    {
        if (_toolsInRange.Count == 0) return false;

        foreach (var tool in _toolsInRange)
            if (TryPickupTool(tool)) return true;

        return false;
    }

    /// <summary>
    /// Always succeeds, so the loop takes the first tool in range; a tool caught in flight is first
    /// stopped by catchMe.
    /// </summary>
    private bool TryPickupTool(ToolBase tool)
    {
        _inventoryItem = tool;
        _inventoryItem.SetSpriteWithoutOutline();
        if(_inventoryItem.airborn)
            _inventoryItem.catchMe();
        
        return true;
    }

    private bool TrySpawnTool()
    {
        if (_spawnBoxesInRange.Count == 0) return false;

        foreach (var spawnBox in _spawnBoxesInRange)
            if (TrySpawnTool(spawnBox))
            {
                return true;
            }

        return false;
    }


    private bool TrySpawnTool(ItemSpawnBox spawnBox)
    {
        _inventoryItem = spawnBox.Activate();
        _inventoryItem.SetSpriteWithoutOutline();
        return true;
    }

    /// <summary>
    /// Leaves the tool at the player's position with physics on and its outline sprite, as a
    /// trigger that the in-range lists can pick up again.
    /// </summary>
    private void DropTool()
    {
        _inventoryItem.catchMe();
        _inventoryItem._rigidbody.simulated = true;
        _inventoryItem.SetSpriteWithOutline();
        _inventoryItem.gameObject.SetActive(true);
        _inventoryItem.transform.position = transform.position;
        _inventoryItem = null;
    }

    private bool TryRepair()
    {
        if (_inventoryItem == null) return false;
        if (_repairablesInRange.Count == 0) return false;
        

        foreach (var repairable in _repairablesInRange)
            if (TryRepair(repairable)) 
                return true;

        return false;
    }

    /// <summary>
    /// Succeeds only when the target's bubble asks for the held tool's type; the tool is then
    /// destroyed and cleared from the hand and the in-range list.
    /// </summary>
    private bool TryRepair(RepairableEntityBase targetEntity)
    {
        if (!targetEntity.IsToolNeeded(_inventoryItem.Type)) return false;

        targetEntity.Repair();
        Destroy(_inventoryItem.gameObject);
        _toolsInRange.Remove(_inventoryItem);
        _inventoryItem = null;

        return true;
    }

    private void Awake()
    {
        player = ReInput.players.GetPlayer(playerID);
        _rigidBody = GetComponent<Rigidbody2D>();
        startPosition = transform.position;
    }

    // Start is called before the first frame update
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
        PlayerInput();
        if(_inventoryItem != null)
        {
            _inventoryItem.transform.position = transform.position - new Vector3(0, 0.4f);
        }
    }

    /// <summary>
    /// One object can land in several lists if it has several of these components; a repairable
    /// whose bubble matches the held tool is highlighted at once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        var repairable = col.gameObject.GetComponent<RepairableEntityBase>();
        if (repairable != null)
        {
            _repairablesInRange.Add(repairable);

            if (_inventoryItem != null)
            {
                if (repairable.IsToolNeeded(_inventoryItem.Type))
                {
                    repairable.SetBubbleHighlight(true);
                }
            }
        }

        var item = col.gameObject.GetComponent<ToolBase>();
        if (item != null)
        {
            _toolsInRange.Add(item);
        }

        var spawnBox = col.gameObject.GetComponent<ItemSpawnBox>();
        if (spawnBox != null)
        {
            _spawnBoxesInRange.Add(spawnBox);
        }
    }

    /// <summary>
    /// Mirrors entry, removing from each list and turning off the repairable's highlight.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col)
    {
        var repairable = col.gameObject.GetComponent<RepairableEntityBase>();
        if (repairable != null)
        {
            _repairablesInRange.Remove(repairable);
            repairable.SetBubbleHighlight(false);
        }

        var item = col.gameObject.GetComponent<ToolBase>();
        if (item != null)
        {
            _toolsInRange.Remove(item);
        }

        var spawnBox = col.gameObject.GetComponent<ItemSpawnBox>();
        if (spawnBox != null)
        {
            _spawnBoxesInRange.Remove(spawnBox);
        }

    }
}
