/*
 * Gets the device position and stores it in DatiSensori. It first tries the cached last known
 * location and, only if that is null, asks for a new fix at best accuracy. On success it writes
 * latitude, longitude and, when present, altitude and accuracy, then marks the sensor as working
 * and the data as fresh. Errors are caught rather than thrown: every catch sets isSensoreGpsAble
 * to 0, and a disabled service or a denied permission also sets isSensoreGpsDisabilitato. If the
 * new request returns null, no field or flag changes.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Termometro
{
    public class Gps
    {

        public static async System.Threading.Tasks.Task AvviaGPS()
        {


            try
            {
                // The last known location is used as it is, with no check on its age.
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");

                    DatiSensori.PosizioneCorrenteGps.latatiduine = location.Latitude;
                    DatiSensori.PosizioneCorrenteGps.longitudine = location.Longitude;
                    if (location.Altitude.HasValue)
                    {
                        // The int cast truncates, so 123.9 becomes 123. When altitude or accuracy
                        // is missing, the value from the previous fix stays.
                        DatiSensori.PosizioneCorrenteGps.altitudine = (int)location.Altitude.Value;
                    }
                    if (location.Accuracy.HasValue)
                    {
                        DatiSensori.PosizioneCorrenteGps.accuratezza = location.Accuracy.Value;
                    }

                    DatiSensori.isSensoreGpsAble = 1;

                    //provengo da sensore e successo
                    if (location.Accuracy.HasValue)
                    {
                        var livello = (int)location.Accuracy.Value - 10;
                        if (livello < 0)
                            livello = 0;

                    }
                    // The flags are set only after all the coordinates are written.
                    DatiSensori.isDatiGpsAggiornati = true;
                    DatiSensori.isSensoreGpsDisabilitato = false;

                }
                else
                {
                    //richiama con la migliore accuratezza
                    try
                    {
                        location = await Geolocation.GetLocationAsync(
                            new GeolocationRequest(GeolocationAccuracy.Best));

                        // A null result here leaves every position field and flag unchanged.
                        if (location != null)
                        {
                            Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}");

                            DatiSensori.PosizioneCorrenteGps.latatiduine = location.Latitude;
                            DatiSensori.PosizioneCorrenteGps.longitudine = location.Longitude;
                            if (location.Altitude.HasValue)
                            {
                                DatiSensori.PosizioneCorrenteGps.altitudine = (int)location.Altitude.Value;
                            }
                            if (location.Accuracy.HasValue)
                            {
                                DatiSensori.PosizioneCorrenteGps.accuratezza = location.Accuracy.Value;
                            }

                            DatiSensori.isSensoreGpsAble = 1;

                            //provengo da sensore e successo
                            if (location.Accuracy.HasValue)
                            {
                                var livello = (int)location.Accuracy.Value - 10;
                                if (livello < 0)
                                    livello = 0;

                            }
                            DatiSensori.isDatiGpsAggiornati = true;
                            DatiSensori.isSensoreGpsDisabilitato = false;
                        }
                    }
                    catch (FeatureNotSupportedException fnsEx)
                    {
                        // Handle not supported on device exception
                        DatiSensori.isSensoreGpsAble = 0;
                    }
                    catch (FeatureNotEnabledException fneEx)
                    {
                        // Handle not enabled on device exception
                        DatiSensori.isSensoreGpsAble = 0;
                        // Only the disabled and permission cases mark GPS as disabled; the
                        // unsupported and generic cases leave that flag as it was.
                        DatiSensori.isSensoreGpsDisabilitato = true;
                    }
                    catch (PermissionException pEx)
                    {
                        // Handle permission exception
                        DatiSensori.isSensoreGpsAble = 0;
                        DatiSensori.isSensoreGpsDisabilitato = true;
                    }
                    catch (Exception ex)
                    {
                        // Unable to get location
                        DatiSensori.isSensoreGpsAble = 0;
                    }


                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                DatiSensori.isSensoreGpsAble = 0;
            }
            catch (FeatureNotEnabledException fneEx)
            {
                // Handle not enabled on device exception
                DatiSensori.isSensoreGpsAble = 0;
                // The outer catches handle errors from GetLastKnownLocationAsync and from the
                // first branch, because the inner try already catches every error from the new
                // request.
                DatiSensori.isSensoreGpsDisabilitato = true;
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                DatiSensori.isSensoreGpsAble = 0;
                DatiSensori.isSensoreGpsDisabilitato = true;
            }
            catch (Exception ex)
            {
                // Unable to get location
                DatiSensori.isSensoreGpsAble = 0;
            }


        }
    }
}
