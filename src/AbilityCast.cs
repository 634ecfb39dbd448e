using UnityEngine;
using Photon.Pun;

public class AbilityCast : MonoBehaviourPunCallbacks
{
    AoeAbilty rpcAbility;
    private Ability chosenAbility;

    public Ability ChosenAbility
    {
        get
        {
            return chosenAbility;
        }set
        {
            chosenAbility = value;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Picks the ability whose classUsing matches the "Ability" property. If several match, the
        // last one wins.
        for(int i = 0; i < WeaponHolder.weaponHolder.Abilitys.Count; i++)
        {
            // The local player's own entry, whatever actor numbers the room has.
            if((string)PhotonNetwork.LocalPlayer.CustomProperties["Ability"] == WeaponHolder.weaponHolder.Abilitys[i].classUsing)
            {
                ChosenAbility = WeaponHolder.weaponHolder.Abilitys[i];
            }
        }
        if(ChosenAbility != null)
        {
            // Charges are filled at spawn because the asset keeps them between uses.
            ChosenAbility.CurrentCharges = ChosenAbility.maxCharges;
        }
    
        // A non-AOE ability throws InvalidCastException here, and so does a null one, so both
        // take the fallback below.
        try
        {
            rpcAbility = (AoeAbilty)chosenAbility ?? throw new System.InvalidCastException();
        }
        catch(System.InvalidCastException)
        {
            // Start reads the local player's choice even on other players' copies. An AOE ability
            // is therefore still needed to replay their castAOE RPC, and the last one in the list
            // is kept.
            foreach(Ability ability in WeaponHolder.weaponHolder.Abilitys)
            {
                try
                {
                    rpcAbility = (AoeAbilty)ability;
                }
                catch
                {

                }
            }
            if(rpcAbility == null)
            {
                Debug.Log("Keine AOE Ability gefunden");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Abilities work only during Round and PostRound.
        if (GameController.instance.gameState.Equals(GameController.GameState.Round) || GameController.instance.gameState.Equals(GameController.GameState.PostRound))
        {
            if (photonView.IsMine)
            {
                if (ChosenAbility != null)
                {
                    if (Input.GetKeyDown(KeyCode.X) && chosenAbility.CurrentCharges != 0)
                    {
                        chosenAbility.cast(gameObject.GetComponent<PlayerMovement>());
                        // For non-AOE abilities the cast throws, which is swallowed. The AOE
                        // sphere comes only through the RPC.
                        try
                        {
                            rpcAbility = (AoeAbilty)chosenAbility;
                            if (gameObject.GetComponent<PhotonView>().IsMine)
                            {
                                gameObject.GetComponent<PhotonView>().RPC("castAOE", RpcTarget.All);
                            }
                        }
                        catch { }
                    }
                    chosenAbility.refreshAbility();
                }
            }
        }
        
    }
    /// <summary>
    /// The RPC runs on every client, including the sender, so each client spawns the sphere itself.
    /// </summary>
    [PunRPC]
    void castAOE()
    {
        rpcAbility.castAOE(gameObject.GetComponent<PlayerMovement>());
    }
}
