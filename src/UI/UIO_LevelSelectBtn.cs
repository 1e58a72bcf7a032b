/*
 * A scene object that only holds a GE_LevelInfo reference for other code.
 */
using UnityEngine;

public class UIO_LevelSelectBtn : MGBaseObject
{
    public GE_LevelInfo levelInfo;
}
