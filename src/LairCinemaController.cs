/*
 * Cinema bling that uses only the base price tag, unlock and vehicle behaviour.
 */
using UnityEngine;

public class LairCinemaController : LairBlingController {
    protected override Bling blingType { get { return Bling.Cinema; } }
}
