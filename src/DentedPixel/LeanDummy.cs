/*
 * Declares an empty class so the DentedPixel namespace contains a type.
 */
using UnityEngine;
using DentedPixel;

namespace DentedPixel{
    public class LeanDummy{}
}
