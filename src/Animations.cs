/*
 * Serializable arrays that group animation clips and materials for the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class AnimationChain
{
    public AnimationClip[] animations;
}

[System.Serializable]
public class MaterializeChain
{
    public Material[] materials;
}
