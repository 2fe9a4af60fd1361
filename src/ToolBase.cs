/*
 * Base for carryable tools: subclasses supply only Type, while this class swaps outline sprites
 * and sorting layers and switches between thrown, caught and dropped physics states. Awake turns
 * simulation off, so a new tool does not move until thrown or dropped. A throw makes the collider
 * solid, and a catch or the first collision while airborne turns it back into a still trigger that
 * players can walk into.
 */
using UnityEngine;

public abstract class ToolBase : MonoBehaviour
{
    public abstract eToolType Type { get;}
    public float airTime = 0;
    public Sprite WithOutline;
    public Sprite WidthoutOutline;

    public bool airborn = false;
    public Rigidbody2D _rigidbody;
    public Collider2D _collider;
    protected SpriteRenderer _spriteRenderer;

    
    
    public AnimationCurve slowcurve;

    public void SetSpriteWithOutline()
    {
        // A missing sprite leaves the renderer untouched, sorting layer included.
        if (WithOutline == null) return;

        _spriteRenderer.sprite = WithOutline;
        _spriteRenderer.sortingLayerName = "ToolsOnGround";
    }

    public void SetSpriteWithoutOutline()
    {
        if (WidthoutOutline == null) return;

        _spriteRenderer.sprite = WidthoutOutline;
        _spriteRenderer.sortingLayerName = "ToolPickedUp";

    }

    

    public void throwMe(Vector2 dir, float force)
    {
        _collider.isTrigger = false;
        _rigidbody.simulated = true;
        transform.SetParent(null);
        _rigidbody.AddForce(dir * force);
        SetSpriteWithOutline();
        airborn = true;



    }
    public void DropMe()
    {
        _rigidbody.simulated = true;
        _collider.isTrigger = true;
        _rigidbody.velocity = Vector2.zero;
        airborn = false;
        airTime = 0;
        gameObject.layer = 10;
        

    }
    public void catchMe()
    {
        _collider.isTrigger = true;
        _rigidbody.velocity = Vector2.zero;
        airborn = false;
        airTime = 0;
        gameObject.layer = 10;
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (airborn)
        {
            catchMe();
        }
        
    }
    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
        _rigidbody.simulated = false;
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // For the first 0.5 seconds of flight the tool is on layer 11, then on layer 10, the layer
        // catchMe also sets.
        if (airborn)
        {
            airTime += Time.deltaTime;
            if (airTime >= 0.5)
            {
                
                gameObject.layer = 10;
            }
            else
            {
                gameObject.layer = 11;
            }
        }
       
    }
}
