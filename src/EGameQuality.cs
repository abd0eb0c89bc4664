/*
 * The graphics quality the options offer: Low is the engine's quality level 0, High level 1.
 */
public enum EGameQuality { Low, High }
