-- Test regulations for the area-planning jobs: rows of the detailed-plan library 1 and of the general-plan library 2
INSERT INTO NPAPREGSETTINGS (REGLIBID, REGCODE, REGLAYER, REGTYPE, REGSIZE, REGMAPTYPE, REGLEGENDTYPE, REGTEXTPARAMS, REGTEXT, REGSHORTCUT, REGTRUNCATE) VALUES
    (1, 'A_001', '0214', 0, 5.0, 0, 0, 0, 'AK', '1', '0'),
    (1, 'A_120', '1101', 4, 0.0, 0, 0, 0, NULL, '0', '0'),
    (1, 'A_150', '1201', 2, 2.5, 0, 0, 1, 'e=%s', '0', '1'),
    (2, 'Y_A', '0214', 0, 5.0, 0, 0, 0, 'A', '1', '0'),
    (2, 'Y_sm', '1301', 1, 10.0, 0, 0, 0, NULL, '0', '0');
INSERT INTO NPAPREGDESC (REGLIBID, REGCODE, REGDESCLANG, REGDESCROWNUM, REGDESCROW) VALUES
    (1, 'A_001', 'FIN', 1, 'Asuinkerrostalojen korttelialue.'),
    (1, 'A_001', 'SWE', 1, 'Kvartersområde för flervåningshus.'),
    (1, 'A_120', 'FIN', 1, 'Korttelin, korttelinosan ja alueen raja.'),
    (1, 'A_150', 'FIN', 1, 'Tehokkuusluku eli kerrosalan suhde tontin'),
    (1, 'A_150', 'FIN', 2, 'pinta-alaan.'),
    (1, 'A_150', 'SWE', 1, 'Exploateringstal.'),
    (2, 'Y_A', 'FIN', 1, 'Asuntoalue.'),
    (2, 'Y_A', 'SWE', 1, 'Bostadsområde.'),
    (2, 'Y_sm', 'FIN', 1, 'Muinaismuistokohde.');
