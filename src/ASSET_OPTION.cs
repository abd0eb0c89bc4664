/*
 * How Asset<T> finds a data asset: by its type name, or in a folder of that name (T/T).
 */
public enum ASSET_OPTION
{
	NONE,
	CREATE_SUBDIR
}
