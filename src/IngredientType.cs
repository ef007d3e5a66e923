/// <summary>
/// Ingredient types in IngArray's order; COUNT is the number of types.
/// </summary>
public enum IngredientType
{
    CUPS,
    ESPRESSO,
    MILK,
    FOAM,
    SYRUP,
    TOPPING,
    COUNT
}
