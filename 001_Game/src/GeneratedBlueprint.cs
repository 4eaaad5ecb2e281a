/*
 * Result of blueprint generation: on success only BpDef is set, and on a rule failure the error id
 * and message are set instead.
 */
using Game.GameData;

public class GeneratedBlueprint
{
    public string ErrorId;
    public string ErrorMsg;
    public BlueprintDefinition BpDef;

    public GeneratedBlueprint()
    {
        ErrorId = string.Empty;
        ErrorMsg = string.Empty;
        BpDef = null;
    }

    public bool Success()
    {
        return BpDef != null;
    }
}
