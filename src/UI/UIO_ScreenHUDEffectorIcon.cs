/*
 * An MGBaseObject subclass that adds no members and no behaviour.
 */
using UnityEngine;

public class UIO_ScreenHUDEffectorIcon : MGBaseObject
{
}
