/*
 * A juror's vote button tied to a seat number. On client start, a local player with the juror role
 * sitting at the matching seat requests authority over it. Interact by that player runs StartVote,
 * which moves the arm to the button for delay seconds, casts this buzzer's vote through
 * PlayerJuror, and then waits half a second before allowing another vote. SetVote lights or
 * unlights the button, triggers its animation and sets the flag shader's vote and side values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using Unity.Mathematics;
using UnityEngine;

public class Buzzer : NetworkBehaviour, Interactable, IHoverable, IOwnable
{
    /// <summary>
    /// Only players with this role and the matching emplacementIndex may own or press the buzzer.
    /// </summary>
    private ERole ownerRole = ERole.JURORS;
    private Outline _outline;
    public Outline Outline => _outline;

    [SerializeField]
    private int emplacementIndex;
    public int EmplacementIndex => emplacementIndex;

    [SerializeField]
    private Transform ikTarget;

    [SerializeField]
    private Renderer flagRenderer;

    [SerializeField]
    private float delay = 5f;

    /// <summary>
    /// Cleared while StartVote runs so that repeated presses are ignored.
    /// </summary>
    private bool isAbleToVote = true;

    /// <summary>
    /// The side this buzzer votes for. SetVote compares incoming votes against it.
    /// </summary>
    public ERole vote;
    /// <summary>
    /// Records whether the button is lit, so that clearing the vote can fire the animation again.
    /// </summary>
    private bool active;

    private Renderer meshRenderer;
    private Material mat;

    private NetworkAnimator networkAnimator;

    private static readonly int _Attorney = Shader.PropertyToID("_Attorney");
    private static readonly int _Vote = Shader.PropertyToID("_Vote");

    public float InteractionDelay { get; set; } = 0;

    private void Awake()
    {
        isAbleToVote = true;
        networkAnimator = GetComponentInParent<NetworkAnimator>();
    }

    /// <summary>
    /// Swaps in a material copy so that the emission keyword toggles only this buzzer.
    /// </summary>
    private void Start()
    {
        meshRenderer = GetComponent<Renderer>();

        // Create instance interactable highlighter
        List<Material> mats = meshRenderer.sharedMaterials.ToList();
        mat = Instantiate(meshRenderer.materials[0]);
        mats[0] = mat;
        meshRenderer.materials = mats.ToArray();
        _outline = GetComponent<Outline>();
    }

    public override void OnStartClient()
    {
        // Assign authority if has emplacement
        if (Player.LocalPlayer.playerRole == ownerRole && Player.LocalPlayer.emplacementIndex == emplacementIndex)
        {
            // Already owned, so authority is not requested a second time.
            if (isOwned)
            {
                return;
            }
            Player.LocalPlayer.AssignAuthority(netIdentity);
        }
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == ownerRole && player.emplacementIndex == emplacementIndex;


    public GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Always returns null, so the buzzer never becomes the current interaction. Its only effect is
    /// starting a vote.
    /// </summary>
    public Interactable Interact()
    {
        // Has authority enables to interact with vote
        if (Player.LocalPlayer.playerRole == ownerRole && Player.LocalPlayer.emplacementIndex == emplacementIndex)
        {
            if (!isAbleToVote)
            {
                return null;
            }

            StartCoroutine(StartVote());
        }
        else return null;
        return null;
    }

    private IEnumerator StartVote()
    {
        // Without an IK target no vote is cast and isAbleToVote stays true.
        if (ikTarget == null)
        {
            yield break;
        }

        isAbleToVote = false;

        Player.LocalPlayer.PlayerArmIK.StartArmTarget(ikTarget, 0, delay);

        yield return new WaitForSeconds(delay);

        Player.LocalPlayer.PlayerJuror.Vote(vote);

        yield return new WaitForSeconds(0.5f);

        isAbleToVote = true;
    }


    public bool CancelInteraction()
    {
        return true;
    }

    public void Select(float f)
    {
    }

    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null) return;
        if(!isOwned) return;

        ContextTutorial.Instance.ShowToolTip("JUROR_VOTE");

        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (!isOwned) return;

        Outline.OutlineWidth = 0;
        ContextTutorial.Instance.HideToolTip();
    }

    /// <summary>
    /// For example, a DEFENSE buzzer given DEFENSE lights up and, if owned, fires BlueOn. Given
    /// NONE while lit, it fires BlueOn again and goes dark. Given any other side, it goes dark
    /// without a trigger. The sound and flag update run in every case.
    /// </summary>
    public void SetVote(ERole vote)
    {
        if(this.vote == vote)
        {
            if (isOwned)
            {
                string trigger = this.vote == ERole.DEFENSE ? "BlueOn" : "RedOn";
                networkAnimator.SetTrigger(trigger);
            }

            active = true;
            mat.EnableKeyword("_EMISSION");
        }
        else if(vote == ERole.NONE)
        {
            if (active && isOwned)
            {
                string trigger = this.vote == ERole.DEFENSE ? "BlueOn" : "RedOn";
                networkAnimator.SetTrigger(trigger);
            }

            active = false;
            mat.DisableKeyword("_EMISSION");
        }
        else
        {
            active = false;
            mat.DisableKeyword("_EMISSION");
        }

        AudioManager.instance.PlayOneShot(FMODEvent.instance.jurorVote, default(Vector3));


        // The flag shows side 1 for defense and 0 otherwise. The vote flag is 0 only for NONE.
        int attorney = vote == ERole.DEFENSE ? 1 : 0;
        int hasVote = vote == ERole.NONE ? 0 : 1;

        flagRenderer.materials[0].SetInt(_Vote, hasVote);
        flagRenderer.materials[0].SetInt(_Attorney, attorney);
        
    }
}
