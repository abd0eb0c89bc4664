/*
 * The character animator's layers: base, body, head.
 */
public enum ANIM_LAYER
{
	BASE,
	BODY,
	HEAD
}
