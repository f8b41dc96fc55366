/*
 * Shares one AudioSource and an indexed clip list through a first-assigned static instance; other
 * scripts play one-shots from it by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundsManager : MonoBehaviour
{
    public List<AudioClip> audios;
    [HideInInspector] public AudioSource audioSource;

    public static SoundsManager instance;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        // Fetched in Start, so no sound can play through this object before its Start runs.
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        
    }
}
