/*
 * Configures the shared area builder for this stage (wWidth 4, wHeight 1, tWidth 12, tHeight 8 and
 * the obstacle resource prefix) before Build is given the Rooms text; the obstacle pass then
 * replaces roomChunks before FinishBuild(1).
 */
using UnityEngine;

public class Hell_3Generator : GeneratorComponent
{
    public override void LoadStage()
    {
        baseAreaGenerator.wWidth = 4;
        baseAreaGenerator.wHeight = 1;
        baseAreaGenerator.tWidth = 12;
        baseAreaGenerator.tHeight = 8;
        baseAreaGenerator.areaPretext = "AreasData/Hell_3/Obstacles/";

        baseAreaGenerator.Build(Resources.Load<TextAsset>("AreasData/Hell_3/Rooms"));
        baseAreaGenerator.roomChunks = new Hell_3AutoObstacleGenerator().GenerateObstacles(baseAreaGenerator.roomChunks);
        baseAreaGenerator.FinishBuild(1);
    }
}
