/*
 * Produces a copy of an exported face moved into another coordinate space by a double-precision
 * 4x4 matrix, converting the results back to single precision. When the matrix mirrors geometry,
 * the triangle winding is reversed so faces keep pointing the same way.
 */
using System;
using Eltador.Cad.ExportedWorld;
using Eltador.ExtensionMethods;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

public static class GeometryHelperFunctions
{
    /// <summary>
    /// Points use w = 1 so translation applies, while normals use w = 0 so only the linear part
    /// applies; null normals stay null.
    /// </summary>
    public static ExportedFace CreateTransformed(ExportedFace face, dmat4 transformation)
    {
        // Transform Points
        var points = Array.ConvertAll(face.Points,
                                      p => (vec3)(transformation * new dvec4((dvec3)p, 1)).xyz);

        // Transform Normals
        var normals = face.Normals is not null
                          ? Array.ConvertAll(face.Normals,
                                             n => (vec3)(transformation * new dvec4((dvec3)n, 0)).xyz)
                          : null;

        // Determine if mirroring happened
        bool mirrored = transformation.IsMirrored();

        // Revert Order of Triangle indices if Transformation was mirrored
        int[] RevertFaceWindingOrder(int[] indices)
        {
            var revertedIndices = new int[indices.Length];
            // Steps over each complete triangle by its last index; for [0,1,2] the result is
            // [0,2,1], with the second and third vertex swapped.
            for (int i = 2; i < indices.Length; i += 3)
            {
                revertedIndices[i - 2] = indices[i - 2]; // copy first vertex
                revertedIndices[i - 1] = indices[i];     // mirror last vertex
                revertedIndices[i]     = indices[i - 1]; // mirror second vertex
            }

            return revertedIndices;
        }

        var triangleIndices = mirrored
                                  ? RevertFaceWindingOrder(face.TriangleIndices)
                                  : face.TriangleIndices;

        // The record copy keeps every other field of the face unchanged.
        return face with {Points=points, Normals=normals, TriangleIndices=triangleIndices};
    }
}
