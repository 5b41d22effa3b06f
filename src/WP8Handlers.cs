/*
 * Declares an empty class that imports UnityEngine but defines no members.
 */
using UnityEngine;

public class WP8Handlers
{
	
}
