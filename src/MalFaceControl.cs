/*
 * Mounts accessory transforms onto a face rig's named nodes and toggles those nodes' renderers. A
 * per-node flag array records what should be hidden. Attach reparents and restyles objects and
 * remembers them, so DestroyAttachments can remove them together. HideNode and ShowNode change
 * both the renderers and the flags. SyncVisibility, ResyncVisibility and ResetVisibility replay
 * the flags back onto the renderers. AttachNodeToTransform maps each node to its transform, with
 * Root and unknown values meaning the body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MalFaceControl : MonoBehaviour
{

    public Transform body;
    public Transform browLeft;
    public Transform browRight;
    public Transform eyeLeft;
    public Transform eyeRight;
    public Transform mouthAttach;
    /// <summary>
    /// Mouth variants; only the first one is ever switched on by UpdateMouthVisibility, and the
    /// rest stay hidden.
    /// </summary>
    public Transform[] mouths;

    public enum AttachNode
    {
        Root,
        BrowLeft,
        BrowRight,
        EyeLeft,
        EyeRight,
        Mouth,
    }

    /// <summary>
    /// Holds one flag per AttachNode, indexed by the enum's integer value, so the enum and this
    /// array stay the same length. Every node starts shown.
    /// </summary>
    private bool[] attachVisible = Enumerable.Repeat(true, System.Enum.GetNames(typeof(AttachNode)).Length).ToArray();
    /// <summary>
    /// Objects added through Attach, kept so DestroyAttachments can destroy their GameObjects; the
    /// visibility methods never touch this list.
    /// </summary>
    private List<Transform> attachments = new List<Transform>();

    public bool MouthVisible { get { return attachVisible[(int)AttachNode.Mouth]; } }

    public void Attach(Transform obj, AttachNode node)
    {
        attachments.Add(obj);
        // Parenting happens before the local resets, so the zeroed position, identity rotation and
        // unit scale are relative to the node and place the object exactly on it.
        obj.parent = AttachNodeToTransform(node);
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
        obj.localScale = Vector3.one;

        // Resync layers
        Utils.IterateChildren(obj.gameObject, delegate(GameObject go)
        {
            // Every child takes the body's layer, so an object built on another layer is rendered
            // and culled like the face it hangs from.
            go.layer = body.gameObject.layer;
        }, true);

        Renderer r = obj.renderer;
        if (r)
        {
            // Reading renderer.material gives this renderer its own material instance, so swapping
            // its shader to the body's does not alter other objects sharing the original material.
            r.material.shader = body.renderer.sharedMaterial.shader;
        }
    }

    public void DestroyAttachments()
    {
        for (int i = 0; i < attachments.Count; i++)
        {
            Destroy(attachments[i].gameObject);
        }

        // Clearing after destruction keeps later calls from reaching objects that were already
        // destroyed.
        attachments.Clear();
    }

    public void HideNode(AttachNode node)
    {
        Transform bodyPart = AttachNodeToTransform(node);

        // Root, and any node whose field holds the body transform, returns here before its flag is
        // written, so the body is never recorded as hidden.
        if (bodyPart == body)
        {
            return;
        }

        if (node == AttachNode.Mouth)
        {
            UpdateMouthVisibility(false);
        }
        else
        {
            bodyPart.renderer.enabled = false;
        }

        // The flag is written after the renderer change; SyncVisibility and ResyncVisibility read
        // it later to restore this state.
        attachVisible[(int)node] = false;
    }

    public void ShowNode(AttachNode node)
    {
        Transform bodyPart = AttachNodeToTransform(node);

        if (bodyPart == body)
        {
            return; // Body is always shown
        }

        if (node == AttachNode.Mouth)
        {
            UpdateMouthVisibility(true);
        }
        else
        {
            bodyPart.renderer.enabled = true;
        }

        attachVisible[(int)node] = true;
    }

    public void SetNodeVisibility(AttachNode node, bool visible)
    {
        if (visible)
        {
            ShowNode(node);
        }
        else
        {
            HideNode(node);
        }
    }

    public bool IsNodeHidden(AttachNode node)
    {
        return !attachVisible[(int)node];
    }

    public void ResetVisibility()
    {
        // ShowNode is called only for flagged nodes, so nodes that are already visible are left
        // untouched.
        for (int i = 0; i < attachVisible.Length; i++)
        {
            if (attachVisible[i] == false)
            {
                ShowNode((AttachNode)i);
            }
        }
    }

    private void UpdateMouthVisibility(bool visible)
    {
        // With no mouths assigned this does nothing. Otherwise every variant is switched off
        // first, and only index 0 comes back on when visible; for example, three mouths shown
        // gives on, off, off.
        if (mouths != null && mouths.Length > 0)
        {
            for (int i = 0; i < mouths.Length; i++)
            {
                mouths[i].renderer.enabled = false;
            }

            if (visible)
            {
                mouths[0].renderer.enabled = true;
            }
        }
    }

    private IEnumerator SyncVisibility()
    {
        // Waiting one frame lets the re-enable finish before the stored hidden flags are
        // reapplied; only hides are replayed, and visible nodes are left as they are.
        yield return null;
        for (int i = 0; i < attachVisible.Length; i++)
        {
            if (attachVisible[i] == false)
            {
                HideNode((AttachNode)i);
            }
        }
    }

    private void OnEnable()
    {
        StartCoroutine(SyncVisibility());
    }

    public void ResyncVisibility(bool show)
    {
        // Skipped in edit mode and when no body is assigned.
        if (Application.isPlaying == false || body == null)
        {
            return;
        }

        for (int i = 0; i < attachVisible.Length; i++)
        {
            if (attachVisible[i] == false)
            {
                HideNode((AttachNode)i);
            }
            else
            {
                ShowNode((AttachNode)i);
            }
        }

        // The mouth is set once more from its own flag after the loop.
        UpdateMouthVisibility(MouthVisible);
    }

    private Transform AttachNodeToTransform(AttachNode node)
    {
        Transform tf = body;
        switch (node)
        {
            default:
            case AttachNode.Root: tf = body; break;
            case AttachNode.BrowLeft: tf = browLeft; break;
            case AttachNode.BrowRight: tf = browRight; break;
            case AttachNode.EyeLeft: tf = eyeLeft; break;
            case AttachNode.EyeRight: tf = eyeRight; break;
            case AttachNode.Mouth: tf = mouthAttach; break;
        }

        return tf;
    }
}
