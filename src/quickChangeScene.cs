using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class quickChangeScene : MonoBehaviour
{
    private Player player;
    // Start is called before the first frame update
    void Start()
    {
        player = ReInput.players.GetPlayer(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Any button on player 0 loads build index 1.
        if (player.GetAnyButton())
            SceneManager.LoadScene(1);
    }
}
