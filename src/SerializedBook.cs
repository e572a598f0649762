/*
 * Holds a book's name, textures, and parallel Russian and English names and descriptions.
 */
using UnityEngine;

public class SerializedBook : ScriptableObject
{
	public string Name;
	public Texture2D[] Textures;
	public string[] NameRu;
	public string[] NameEn;
	public string[] DescriptionRu;
	public string[] DescriptionEn;
}
