/// <summary>
/// The legacy tile effect: a named effect with two numeric properties.
/// </summary>
public interface IObjectEffect
{
    string GetEffectName();
    float GetProperty1();
    float GetProperty2();
    void SetProperty1(float val);
    void SetProperty2(float val);
}
