using System;
using UnityEngine;

/// <summary>
/// fichier de serialisation des variables nécessaire à l'affichage du feedBack
/// </summary>
[Serializable]
public class syntheFeedbackParams : ScriptableObject
{
    public syntheFeedbackParams() { }

    [SerializeField]
    public bool inflate = false;
    /// <summary>
    /// activer le partie en deux couleurs le displayFeedback
    /// </summary>
    [SerializeField]
    public bool bicolorFeedback = true;
    /// <summary>
    /// choix des couleurs
    /// </summary>
    [SerializeField]
    [Range(0, 2)]
    public int feedbackColorPreset = 1;

    [SerializeField]
    public Color[] feedbackColor = {
        new Color(1, 1, 1, 1),          // White
        new Color(0.6f, 1, 0.2f, 1),    // light Lime Green
        new Color(0.47058824f, 0.74509805f, 1, 1)     // technoblue
    };            // couleur de la première ligne

    [SerializeField]
    public Color[] intermediateColor = {
        new Color(1, 0.7058824f, 0.078431375f, 1),    // Gold
        new Color(1, 1, 0.39215687f, 1),              // light Yellow
        new Color(0.19607843f, 0.5882353f, 1, 1)            // soft blue
    };       // Couleur de l'ombre antialiasé

    [SerializeField]
    public Color[] originalCursorColor = {
        new Color(1, 0.06666667f, 0.06666667f, 1),    // Red
        new Color(1, 1, 1, 1),                        // White
        new Color(1, 1, 1, 1)                         // White
    };     // La couleur du curseur (type UI)

    [SerializeField]
    public int cursorfeedbackExpansion = 50;       // l'expand du curseur
    [SerializeField]
    public int originalCursorInflation = 50;       // l'inflate du curseur
}
