/*
 * Holds the character sheet's picture and text widgets, found by name under a menu object, and
 * resets each one found to blank. The constructor caches them at once. The status, name, place and
 * age labels are looked up only under the "Anchor_Left" child, so they stay null when that child
 * is missing.
 */
using UnityEngine;

public class CharSheetDesc
{
	public GameObject     menuObj;
	public GameObject     root;

	public UISprite 	  picture;
	public UILabel        status;
	public UILabel        name;
	public UILabel        location;
	public UILabel        age;
	public UILabel        desc;

	public CharSheetDesc( GameObject obj )
	{
		this.menuObj = obj;
		
		CacheWidgetsDependencies();
	}
	
	public void 		CacheWidgetsDependencies()
	{
		if( this.menuObj == null )
			return;
		
		// root serves as the already-cached flag, so a later call returns at once. If root was not
		// found, every call repeats the lookups.
		if( this.root != null )
			return;

		this.picture  = WidgetUtility.GetWidget<UISprite>( this.menuObj, "Character_Picture" );
		this.root     = WidgetUtility.GetWidget( this.menuObj, "Anchor_Left" );
		this.status   = this.root != null ? WidgetUtility.GetWidget<UILabel>( this.root, "Suspition" ) : null;
		this.name     = this.root != null ? WidgetUtility.GetWidget<UILabel>( this.root, "Name" )       : null;
		this.location = this.root != null ? WidgetUtility.GetWidget<UILabel>( this.root, "Place" )      : null;
		this.age      = this.root != null ? WidgetUtility.GetWidget<UILabel>( this.root, "Age" )        : null;
		this.desc     = WidgetUtility.GetWidget<UILabel>( this.menuObj, "Description" );

		/// prepare
		if( this.picture  ) this.picture.enabled = false;
		// Each widget found is reset: the picture is hidden and every label is emptied, so the
		// sheet starts blank until a character is shown.
		if( this.status   ) this.status.text     = string.Empty;
		if( this.name     ) this.name.text       = string.Empty;
		if( this.location ) this.location.text   = string.Empty;
		if( this.age      ) this.age.text        = string.Empty;
		if( this.desc     ) this.desc.text       = string.Empty;
	}
}
