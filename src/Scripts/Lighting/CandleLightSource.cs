using UnityEngine;

// A candle: in the disco, LightManager also toggles its flame.
public class CandleLightSource : LightSource {

}
