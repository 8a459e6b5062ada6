-- A general-plan library (REGLIBID 2) with regulations of every type, texts of several rows, and more map and
-- legend drawing types than db/regulations.sql holds.
INSERT INTO NPAPREGMAPTYPES VALUES (1, 1, 'Numero ympyrässä'), (2, 1, 'Teksti kehyksessä'), (4, 1, 'Katkoviiva'),
    (4, 2, 'Pisteviiva');
INSERT INTO NPAPREGLEGENDTYPES VALUES (1, 1, 'Numero ympyrässä'), (2, 1, 'Teksti kehyksessä'), (4, 1, 'Viiva');
INSERT INTO NPAPREGSETTINGS VALUES
    (2, 'Y_001', '0', 0, 5.0, 0, 0, 0, 'A', '1', '0'),
    (2, 'Y_002', '0', 0, 5.0, 0, 0, 0, 'P', '0', '0'),
    (2, 'Y_101', '1101', 1, 2.5, 0, 1, 1, '%s', '0', '0'),
    (2, 'Y_201', '1201', 2, 2.5, 0, 0, 0, 'sm', '1', '1'),
    (2, 'Y_401', '1401', 4, 0, 2, 1, 0, NULL, '0', '0');
INSERT INTO NPAPREGDESC VALUES
    (2, 'Y_001', 'FIN', 1, 'Asuntoalue.'),
    (2, 'Y_001', 'SWE', 1, 'Bostadsområde.'),
    (2, 'Y_002', 'FIN', 1, 'Palvelujen alue.'),
    (2, 'Y_002', 'FIN', 2, 'Alueelle saa sijoittaa myös asuntoja.'),
    (2, 'Y_002', 'SWE', 1, 'Område för service.'),
    (2, 'Y_002', 'SWE', 2, 'På området får även bostäder placeras.'),
    (2, 'Y_101', 'FIN', 1, 'Kohteen numero.'),
    (2, 'Y_101', 'SWE', 1, 'Objektets nummer.'),
    (2, 'Y_201', 'FIN', 1, 'Muinaismuistokohde.'),
    (2, 'Y_201', 'SWE', 1, 'Fornminnesobjekt.'),
    (2, 'Y_401', 'FIN', 1, 'Ohjeellinen ulkoilureitti.'),
    (2, 'Y_401', 'SWE', 1, 'Riktgivande friluftsled.');
