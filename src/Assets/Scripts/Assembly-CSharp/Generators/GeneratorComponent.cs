/*
 * Holds a BaseAreaGenerator: Init creates it and tags this object AreaGenerator, and LoadStage is
 * an empty virtual hook.
 */
using UnityEngine;

public class GeneratorComponent : MonoBehaviour
{
    [HideInInspector]
    public BaseAreaGenerator baseAreaGenerator;

    public void Init()
    {
        baseAreaGenerator = new BaseAreaGenerator();
        gameObject.tag = "AreaGenerator";
    }

    public virtual void LoadStage()
    {
    }
}
