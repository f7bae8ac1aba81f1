/*
 * Named vegetation placement data for a terrain: one list of positions per plant kind, created
 * empty so callers can add directly.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttackLibs;
public class TerrenoVegetacionData
{
    public string nombre;

    public List<Vector3> grass = new List<Vector3>();
    public List<Vector3> grass1 = new List<Vector3>();
    public List<Vector3> grass2 = new List<Vector3>();
    public List<Vector3> tree1 = new List<Vector3>();
};
