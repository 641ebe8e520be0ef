/*
 * Name parts. FirstPanel joins one entry's firstName with another's secondName.
 */
using UnityEngine;

public class NameData
{
    public string firstName = "firstName";
    public string secondName = "secondName";
}
