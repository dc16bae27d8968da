/*
 * Holds dialogue character entries set in the Inspector, with no JSON load, as a singleton that
 * lasts across scenes and returns an entry by CharacterId.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class DB_DialogueCharacter : MonoBehaviour
{
    #region Fields and Properties

    public static DB_DialogueCharacter Instance { get; private set; }

    [SerializeField]
    private List<NS_DialogueCharacter.D_DialogueCharacter> dialogueCharacters = new List<NS_DialogueCharacter.D_DialogueCharacter>();

    #endregion

    #region Unity Defaults

    /// <summary>
    /// The first instance survives scene loads, and any later copy destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    #endregion

    #region Getter Functions

    /// <summary>
    /// Linear search where the first match wins; an id with no entry returns null, which the
    /// dialogue parser does not guard against.
    /// </summary>
    public NS_DialogueCharacter.D_DialogueCharacter GetDialogueCharacter(NS_DialogueCharacter.CharacterId _id)
    {
        foreach (NS_DialogueCharacter.D_DialogueCharacter character in dialogueCharacters)
        {
            if (character.Id == _id)
            {
                return character;
            }
        }

        return null;
    }

    #endregion

    #region Static Functions

    #endregion

    #region Instance Function

    #endregion

    #region Coroutines

    #endregion

    #region Events

    #endregion
}
